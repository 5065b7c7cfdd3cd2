// Stand-in for UnityEngine.AI.NavMeshAgent: a straight-line path to the destination (no nav mesh).
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		Vector3 destination;
		bool hasPath;
		public float stoppingDistance, speed = 3.5f;
		/// <summary>
		/// Nothing here moves or turns the body, unlike Unity's agent, whatever these flags say.
		/// </summary>
		public bool updatePosition = true, updateRotation = true;
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0; } }
		public Vector3 desiredVelocity
		{
			get
			{
				Vector3 d = destination - transform.position;
				return !hasPath || d.magnitude <= stoppingDistance ? Vector3.zero : d.normalized * speed;
			}
		}
	}
}

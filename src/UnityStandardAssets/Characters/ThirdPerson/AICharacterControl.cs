/*
 * Steers a ThirdPersonCharacter with a NavMeshAgent. Each frame the agent is sent toward target,
 * and its desired velocity is passed to Move until the remaining distance drops to the stopping
 * distance; after that, Move gets zero.
 */
using UnityEngine;
using UnityEngine.AI;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(ThirdPersonCharacter))]
    public class AICharacterControl : MonoBehaviour
    {
        public NavMeshAgent agent { get; private set; }
        public ThirdPersonCharacter character { get; private set; }
        public Transform target;

        private void Start()
        {
            agent = GetComponentInChildren<NavMeshAgent>();
            character = GetComponent<ThirdPersonCharacter>();

            // Turning is left to the character's Move, while the agent still updates position.
            agent.updateRotation = false;
            agent.updatePosition = true;
        }

        private void Update()
        {
            if (target != null)
                agent.SetDestination(target.position);

            if (agent.remainingDistance > agent.stoppingDistance)
                character.Move(agent.desiredVelocity, false, false, false);
            else
                character.Move(Vector3.zero, false, false, false);
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
        }
    }
}

using UnityEngine;

public class Rotator : MonoBehaviour {

	public int Rotated;
	
	void Awake()
	{
		// Only past level 6 is a random flip chosen; Range(0, 2) yields 0 or 1.
		if(GAME_CONTROLLER.Level > 6)
		{
			Rotated = Random.Range(0, 2);
		}
		else
		{
			Rotated = 0;
		}
	}
	
	// Use this for initialization
	void Start () {

		Vector3 euler = transform.rotation.eulerAngles;
		Vector3 position = transform.position;
		if(Rotated==1)
		{
			// A flip turns it 180 degrees about y and moves it 8 units forward on z.
			euler.y = 180f;
			position.z = transform.position.z + 8f;
		}
		
		transform.position = position;
		// The angles are set, not added, so only a flip changes the facing.
		transform.eulerAngles = euler;
	}
}

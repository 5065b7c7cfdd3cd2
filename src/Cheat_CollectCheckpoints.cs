/*
 * In cheat mode, gathers the active PointForWin checkpoints each time the object is enabled, and
 * each click collects the next one in the order Unity found them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cheat_CollectCheckpoints : MonoBehaviour
{
	GameObject[] AllCheckpoints;

	List<PointForWin> Checkpoints = new List<PointForWin>();
	int counter;

	void OnEnable()
	{
		FindActiveCheckpoints();
	}

	void FindActiveCheckpoints()
	{
		// Outside cheat mode the list stays empty, so clicks do nothing.
		if(PlayerPrefsHelper.GetInt("CheatMode",0) == 1)
		{
			AllCheckpoints = new GameObject[GameObject.FindGameObjectsWithTag("PointForWin").Length];
			Checkpoints.Clear();
			counter = 0;
			AllCheckpoints = GameObject.FindGameObjectsWithTag("PointForWin");
			for(int i = 0 ; i < AllCheckpoints.Length ;i++)
			{
				if(AllCheckpoints[i].activeSelf && AllCheckpoints[i].GetComponent<PointForWin>())
				{
					Checkpoints.Add(AllCheckpoints[i].GetComponent<PointForWin>());
				}
			}
		}
	}

	public void OnCollectChecpointClick()
	{
		// Passes over checkpoints already destroyed, and does nothing once all are collected.
		while(counter < Checkpoints.Count && !Checkpoints[counter])
			counter++;
		if(counter < Checkpoints.Count)
		{
			Checkpoints[counter].CollectCheckpoint();
			counter++;
		}
	}
}

/*
 * Editor context-menu tools that add a one-point LightProbeGroup at the position of every child
 * transform, this object's own included, or remove those groups again.
 */
using UnityEngine;

public class CreateLightProbe : MonoBehaviour
{
	Transform[] Probes;

	[ContextMenu("Create")]
	public void Create()
	{
		Probes = GetComponentsInChildren<Transform>();

		for (int i=0;i<Probes.Length;i++)
		{
			Probes[i].gameObject.AddComponent<LightProbeGroup>().probePositions = new Vector3[] { Vector3.zero };
		}

		Debug.Log("Create");
	}

	[ContextMenu("Delete")]
	public void Delete()
	{
		Probes = GetComponentsInChildren<Transform>();

		for (int i=0;i<Probes.Length;i++)
		{
			DestroyImmediate(Probes[i].GetComponent<LightProbeGroup>());
		}

		Debug.Log("Delete");
	}
}

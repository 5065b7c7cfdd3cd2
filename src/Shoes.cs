/*
 * On start, resets the stored shoe class to 1 on level 0, loads shoe speed and class from
 * preferences into static fields, and takes the shared hero animator.
 */
using UnityEngine;

public class Shoes : MonoBehaviour
{

	public static float Shoes_Speed;

	public static float Shoes_Class;

	private Animator animator;

	private float koef = 0.0001f;

	void Awake ()
	{
	}
	
	void Start ()
	{
		if (GAME_CONTROLLER.Level == 0)
		{
			PlayerPrefsHelper.SetFloat("Shoes_Class", 1f);
		}

		Shoes_Speed = PlayerPrefsHelper.GetFloat ("Shoes_Speed");

		Shoes_Class = PlayerPrefsHelper.GetFloat ("Shoes_Class");

		animator = NewBehaviourScript.animator;
	}
}

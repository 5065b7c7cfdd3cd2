/*
 * Swaps lockTex into this object's UITexture unless the preference named after the game object
 * holds 1.
 */
using UnityEngine;

public class Achievka : MonoBehaviour 
{
	public Texture lockTex;
	private string str;
	
	void  Start(){
		str=gameObject.name;
		if(PlayerPrefs.GetInt(str)!=1){
			gameObject.GetComponent<UITexture>().mainTexture = lockTex;
		}
	}
}

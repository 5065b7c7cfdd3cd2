/*
 * Shows a hero's saved record in metres, padded on the left with zeros to recordLength digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class recordmenu : MonoBehaviour {

	public int heroIndex;
	public int recordLength;
	
	Text recordLabel;
	
	void Start () {
		WriteRecord();
	}
	
	void WriteRecord () {
		recordLabel = gameObject.GetComponent<Text>();
		recordLabel.text = string.Empty;
		
		// Example: with recordLength 5, a record of 42 shows as 00042 m. A record with more digits
		// gets no padding.
		for( int i = 0; i < (recordLength - PlayerPrefsHelper.GetInt("Heroes" + heroIndex + "Record", 0).ToString().Length); i++)
		{
			recordLabel.text += "0";
		}
		
		recordLabel.text += string.Empty + PlayerPrefsHelper.GetInt("Heroes" + heroIndex + "Record", 0) + " m";
		
	}
}

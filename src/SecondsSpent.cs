/*
 * Keeps a static start time, saved under HourInitialized, and reports the seconds elapsed since
 * then. The first Awake reuses a saved start time if one exists, or else saves the current time.
 * Any later Awake, once secWritten is set, restarts the clock. GetSecondsPassed and SetStart both
 * return the elapsed whole seconds and delete the saved key.
 */
using UnityEngine;

public class SecondsSpent : MonoBehaviour
{
	static System.DateTime startDate;
	static System.DateTime today;
	public static bool secWritten = false;

	void Awake()
	{
		SetStartDate();
	}

	void SetStartDate()
	{
		if(secWritten == false)
		{
			if(!PlayerPrefs.HasKey("HourInitialized"))
			{
				startDate = System.DateTime.Now;
				PlayerPrefs.SetString("HourInitialized", startDate.ToString("o"));
				secWritten = true;
			}
			else
			{
				// Saved in the round-trip format, read the same in any culture.
				startDate = System.Convert.ToDateTime(PlayerPrefs.GetString("HourInitialized"), System.Globalization.CultureInfo.InvariantCulture);
				secWritten = true;
			}
		}
		else
		{
			startDate = System.DateTime.Now;
			PlayerPrefs.SetString("HourInitialized", startDate.ToString("o"));
			secWritten = true;
		}
	}
	
	public static string GetSecondsPassed()
	{
		today = System.DateTime.Now;
		System.TimeSpan dif = today.Subtract(startDate);
		
		double sec = dif.TotalSeconds;
		
		PlayerPrefs.DeleteKey("HourInitialized");
		print(sec.ToString("0"));
		// The "0" format rounds to whole seconds, so 12.6 s becomes "13".
		return sec.ToString("0");
	}
	
	public static string SetStart()
	{
		today = System.DateTime.Now;
		System.TimeSpan dif = today.Subtract(startDate);
		
		double sec = dif.TotalSeconds;
		
		PlayerPrefs.DeleteKey("HourInitialized");
		print(sec.ToString("0"));
		return sec.ToString("0");
	}
}

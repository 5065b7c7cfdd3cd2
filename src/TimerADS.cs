/*
 * Tracks a no-ads period that starts at the time stored under NoAdsBlockStartTime. On Awake, and
 * whenever TimeIsUp fires, ReCalculate reads that time. If more than the activation period has
 * passed it ends the period; otherwise it starts a coroutine that ticks once a second. When the
 * remaining time reaches zero, the coroutine clears the stored state, re-enables interstitials and
 * raises TimeIsUp, which every enabled TimerADS handles by recalculating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimerADS : MonoBehaviour {

	public delegate void TimeUpEvent();
	public static event TimeUpEvent TimeIsUp = delegate {};

	private bool isNoAdsBlocked = false;

	private DateTime startDate;

	/// <summary>
	///дата  и время СЕЙЧАС по внутренним часам телефона
	/// </summary>
	private DateTime now;

	private TimeSpan elapsed;

	/// <summary>
	/// Default period of 86400 seconds (one day), replaced by CustomeBalance.NoADSTime when a
	/// CustomeBalance instance exists.
	/// </summary>
	private ProtectedInt ActivationPeriod = (ProtectedInt)86400;
	/// <summary>
	/// период активации в виде структуры даты и времени для вычисления оставшегося времени при загрузке игры;
	/// </summary>
	private TimeSpan ActivationPeriodSpan;

	private long timeSeconds;


	private bool ticking = false;

	private void Subscribe()
	{
		TimeIsUp += ReCalculate;
	}

	private void UnSubscribe()
	{
		TimeIsUp -= ReCalculate;
	}

	void OnEnable()
	{
		Subscribe();
	}

	void OnDisable()
	{
		UnSubscribe();
	}

	void Awake() 
	{
		InitRewardButtonElements ();
	}

	void InitRewardButtonElements()
	{
		if(CustomeBalance.instance)
		{
			ActivationPeriod=CustomeBalance.NoADSTime;
		}
		ActivationPeriodSpan = TimeSpan.FromSeconds ((int)ActivationPeriod);
		ReCalculate ();
	}

	public void ReCalculate()
	{
		Init_BlockedByTimer();
		CheckNoAdsButton();//проверить кнопку отключения рекламы
		Init_Timer();
	}

	void Init_BlockedByTimer()
	{
	  if(PlayerPrefsHelper.HasKey("NoAdsBlockStartTime"))
		{
			// Convert.ToDateTime parses with the current culture, so the stored string must be in
			// a format that culture accepts.
			startDate = Convert.ToDateTime(PlayerPrefsHelper.GetString("NoAdsBlockStartTime"));
			if(isActivationPeriodOver())
			{
				isNoAdsBlocked = false;
				Clear();
			}
			else
			{
				isNoAdsBlocked = true; 
			}
		}
		else
		{
			isNoAdsBlocked = false;
		}
	}

	void Clear()
	{
		PlayerPrefsHelper.DeleteKey("NoAdsBlockStartTime");
		CustomeInterstitial.blockInterstitial=false;
		PlayerPrefsHelper.SetInt("ADSRewardCount", 0);
	}

	bool isActivationPeriodOver()
	{
		now = DateTime.Now;
		elapsed = now.Subtract(startDate);
		timeSeconds = (long)System.DateTime.Now.Subtract(startDate).TotalSeconds;
		return (timeSeconds) > (int)ActivationPeriod;
	}

	void Init_Timer(){
		// Prevents a second coroutine chain from starting when ReCalculate runs while a countdown
		// is already going.
		if(ticking) {
			return;
		}
		if(isNoAdsBlocked)
		{
			StartCoroutine(Timer());
		}
	}

	IEnumerator Timer() {
		ticking = true;
		timeSeconds+=1;
		elapsed = System.DateTime.Now.Subtract (startDate);
		elapsed.Add (-TimeSpan.FromSeconds (1));
		// Remaining time is the period minus the time since the start; for example, a period of
		// 86400 s with 86000 s elapsed leaves 400 s.
		elapsed = ActivationPeriodSpan.Subtract (elapsed);
		string time = String.Format("{0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
		if(elapsed.TotalSeconds>0) {
			yield return new WaitForSecondsRealtime(1);
			StartCoroutine(Timer());
		} 
		else 
		{
			Clear ();
			// ticking is still true here, so the ReCalculate that TimeIsUp triggers on this
			// component cannot start another chain.
			TimeIsUp();
			StopCoroutine(Timer());
			ticking = false;
			yield return true;
		}
	}

	void CheckNoAdsButton()
	{
		if(NMenu.Instance)
		{
		}
	}

}

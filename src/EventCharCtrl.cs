/*
 * Drives the slot screen's event feedback. Play takes an EventType and records it in Cur_Type.
 * Depending on the type, it logs an analytics event, plays a sound, shows and animates a goText
 * banner, credits coins, or creates or destroys the free-spin effect. Stop clears Cur_Type and
 * hides the banners, their background and the level-up object. StopAll also resets the
 * EventMegaNumberCtrl overlay first. CreateFXWin is a coroutine that spawns a short-lived win
 * effect after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EventCharCtrl : iGoSingleTone<EventCharCtrl>
{
	public enum EventType
	{
		none,
		
		Start,
		Spin,
		Snap,
		Scatter,
		
		Win,
		WinLoop,
		
		FiveOfKind,
		MegaWin,
		
		FreeSpin,
		FreeSpinStop,
		
		Hit,
		Coin,
	}
	
	public GameObject goBlackPanelWin;
	public GameObject goFxWin;
	
	public GameObject[] goText;
	public GameObject goTextBackground;
	public GameObject goEvent_levelup;
	
	public GameObject goFxLevelUP;
	public GameObject goFxFreeSpin;
	GameObject goCloneFxFreeSpin;
	
	
	public EventType Cur_Type;

	public void SetBlackPanelWin(bool bActive)
	{
		if(goBlackPanelWin!=null)
		{
			goBlackPanelWin.SetActive(bActive);
		}
	}

	public void StopAll()
	{
		EventMegaNumberCtrl.Instance.Restart();
		Stop();
		
		Debug.LogWarning("Restart FX");
	}

	public void Stop()
	{
		Cur_Type = EventType.none;

		if(goText!=null)
		{
			foreach(GameObject item in goText)
			{
				item.SetActive(false);
			}
		}

		if(goTextBackground!=null)
		{
			goTextBackground.SetActive(false);
		}
		
		if(goEvent_levelup!=null)
		{
			goEvent_levelup.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Must be run with StartCoroutine. It waits fDelay seconds, then spawns a copy of goFxWin that
	/// is destroyed 2 seconds later. The win sound plays whether or not goFxWin is assigned.
	/// </summary>
	public IEnumerator CreateFXWin(float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		
		if(goFxWin!=null)
		{
			GameObject go = Instantiate(goFxWin) as GameObject;
			Destroy(go,2f);
		}
		
		if(AudioToolkitEx.Instance!=null)
		{
			AudioToolkitEx.Instance.Play("WonNormal2");
		}
	}

	public void Play(EventType type)
	{
		// Returns before Cur_Type is set if either reference is unassigned, so then no type has
		// any effect, not even Coin crediting or the free-spin effect.
		if(goText == null || goEvent_levelup == null)
			return;
		
		Cur_Type = type;
	
		GameObject go = null;
		
		if(type == EventType.Spin)
		{
			if(GoogleAnalyticsV3.getInstance()!=null){
				GoogleAnalyticsV3.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("Event").SetEventAction("EventType.Spin"));
			}
		}
		else if(type == EventType.Snap)
		{
			if(GlobalUserDefine.s_GameMode==GlobalUserDefine.GameMode.FreeSpin)
			{
			}
			else
			{
				if(GoogleAnalyticsV3.getInstance()!=null){
					GoogleAnalyticsV3.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("Event").SetEventAction("EventType.Snap"));
				}
			}
		}
		else if(type == EventType.Scatter)
		{
			if(GoogleAnalyticsV3.getInstance()!=null){
				GoogleAnalyticsV3.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("Event").SetEventAction("EventType.Scatter"));
			}
		}
		else if(type == EventType.Win || type == EventType.WinLoop)
		{
		}
		
		else if(type == EventType.Hit)
		{
			if(AudioToolkitEx.Instance!=null)
			{
				AudioToolkitEx.Instance.Play("EventHit");
			}
		}
		
		else if(type == EventType.Coin)
		{
			if(AudioToolkitEx.Instance!=null)
			{
				AudioToolkitEx.Instance.Play("TouchSymbol");
			}

			// Each Coin event deposits a fixed 2 credits and adds one to the debug count of touch
			// rewards.
			int nRewardCoin = 2;

			iGoSingleTone<SlotCallback>.Instance.GetCredits().depositCredits(nRewardCoin);

			SaveUserTable.GetData().Debug_TotalTouchRewardCoinSymbol ++;
		}
		
		else if(type == EventType.FiveOfKind)
		{
			if(goTextBackground!=null)
			{
				goTextBackground.SetActive(true);
			}

			go = goText[0];
			go.SetActive(true);
			// Resetting the angle first means the LocalAxisAdd tween of -720 degrees on Z over 2
			// seconds makes two full turns from upright and ends upright.
			go.transform.eulerAngles = Vector3.zero;
			go.transform.DORotate(new Vector3(0,0,-720), 2f, RotateMode.LocalAxisAdd).SetDelay(0);
			
			if(AudioToolkitEx.Instance!=null)
			{
				AudioToolkitEx.Instance.Play("Fiveof");
			}
			
			if(GoogleAnalyticsV3.getInstance()!=null){
				GoogleAnalyticsV3.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("Event").SetEventAction("EventType.FiveOfKind"));
			}
		}
		else if(type == EventType.MegaWin)
		{
			if(goTextBackground!=null)
			{
				goTextBackground.SetActive(true);
			}
			
			// MegaWin shows goText[2] and FiveOfKind shows goText[0], so MegaWin needs at least
			// three entries in the array.
			go = goText[2];
			go.SetActive(true);
			
			go.transform.eulerAngles = Vector3.zero;

			// Punches 20 degrees around Z for 0.6 seconds with 10 vibrations and elasticity 1,
			// then settles back at zero.
			go.transform.DOPunchRotation(new Vector3(0,0,20), 0.6f, 10, 1);
			
			if(AudioToolkitEx.Instance!=null)
			{
				AudioToolkitEx.Instance.Play("Fiveof");
				AudioToolkitEx.Instance.Play("MegaWin");
			}
			
			if(GoogleAnalyticsV3.getInstance()!=null){
				GoogleAnalyticsV3.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("Event").SetEventAction("EventType.MegaWin"));
			}
		}
		else if(type == EventType.FreeSpin)
		{
			// Only one clone exists at a time, and repeated FreeSpin calls keep it. Once
			// FreeSpinStop's Destroy takes effect, Unity's null comparison lets a later FreeSpin
			// create a new clone.
			if(goFxFreeSpin!=null && goCloneFxFreeSpin == null)
			{
				goCloneFxFreeSpin = Instantiate(goFxFreeSpin) as GameObject;
			}
		}
		else if(type == EventType.FreeSpinStop)
		{
			if(goCloneFxFreeSpin!=null)
			{
				Destroy(goCloneFxFreeSpin);
			}
		}
	}
	
	public void OnButtonLikeGame()
	{
		Debug.LogError("OnButtonLikeGame");
		Application.OpenURL(GlobalUserDefine.url_market_google);
	}
	
	public void OnButtonLikeGameCancel()
	{

	}
}

/*
 * Extends the UI manager's scene change. After the base change, it calls StopAll on the
 * event-character controller. Entering play_001 starts a coroutine that requests an interstitial
 * ad and tries to show it each frame until ShowInterstitial reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManagerEx : iUIManager
{
	void HideAdMob()
	{
		if(iGoSingleTone<GoogleMobileAdsScript>.Instance != null) {
			iGoSingleTone<GoogleMobileAdsScript>.Instance.ShowBanner(false);
		}
	}

	IEnumerator ShowAdMob(string caller = "banner", bool banner = true)
	{		
		Debug.Log("[LOG] ShowAdMob - "+caller + "(" + banner +")");

		if(iGoSingleTone<GoogleMobileAdsScript>.Instance != null)
		{
			if(banner) 
			{
				iGoSingleTone<GoogleMobileAdsScript>.Instance.ShowBanner(true);
			}
			else 
			{
				// Request an interstitial ad at the start of the scene.
				iGoSingleTone<GoogleMobileAdsScript>.Instance.RequestInterstitial();
				// Each failed attempt yields one frame, and the loop ends only when
				// ShowInterstitial returns true.
				while(iGoSingleTone<GoogleMobileAdsScript>.Instance.ShowInterstitial() == false)
				{
					yield return null;
				}
			}
		}
	}

	public override void ChangeScene(SceneList scene)
	{
		base.ChangeScene(scene);

		if(iGoSingleTone<EventCharCtrl>.Instance != null)
		{
			iGoSingleTone<EventCharCtrl>.Instance.StopAll();
		}

		if(scene == iUIManager.SceneList.play_001)
		{
			StartCoroutine(ShowAdMob("play",false));
		}
	}

	public override void OnCompleteChangeScene(iScene scene)
	{
		Debug.Log("[LOG] CompleteChangeScene:"+scene.name);
	}
}

/*
 * On start, logs the end screen to Google Analytics and plays the end-stage music, each only when
 * that service exists.
 */
using UnityEngine;

public class UIStageEnd : MonoBehaviour 
{
	void Start()
	{
		// start stage log.
		if(GoogleAnalyticsV3.getInstance() != null)
		{
			GoogleAnalyticsV3.getInstance().LogScreen("UIStageEnd");
		}

		if(iGoSingleTone<AudioToolkitEx>.Instance != null)
		{
			iGoSingleTone<AudioToolkitEx>.Instance.Play("BGM_End");
		}
	}
}

/*
 * Wraps one banner and one interstitial client from the Google Mobile Ads plugin. The banner is
 * built and requested on the first show, then only shown or hidden. Each interstitial request
 * replaces the previous one, and showing returns false until it has loaded.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class GoogleMobileAdsScript : iGoSingleTone<GoogleMobileAdsScript>
{
	public string bannerAdUnitId = "unused";
	public string interstitialAdUnitId = "unused";

	private IGoogleMobileAdsBannerClient banner = null;
	private IGoogleMobileAdsInterstitialClient interstitial = null;

	public void ShowBanner(bool bShow)
	{
		// Hiding before any banner exists creates nothing.
		if(banner == null)
		{
			if(!bShow)
			{
				return;
			}
			banner = GoogleMobileAdsClientFactory.BuildBannerClient();
			banner.CreateBannerView(bannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
			banner.LoadAd(new AdRequest.Builder().Build());
		}

		if(bShow)
		{
			banner.ShowBannerView();
		}
		else
		{
			banner.HideBannerView();
		}
	}

	public void RequestInterstitial()
	{
		if(interstitial != null)
		{
			interstitial.DestroyInterstitial();
		}
		interstitial = GoogleMobileAdsClientFactory.BuildInterstitialClient();
		interstitial.CreateInterstitialAd(interstitialAdUnitId);
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	/// <summary>
	/// True once an interstitial was loaded and is shown.
	/// </summary>
	public bool ShowInterstitial()
	{
		if(interstitial == null || !interstitial.IsLoaded())
		{
			return false;
		}
		interstitial.ShowInterstitial();
		return true;
	}
}

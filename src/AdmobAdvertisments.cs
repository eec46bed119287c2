/*
 * Shows a bottom banner and, on every fourth Show call, an interstitial ad, once Init(true) has
 * requested both. isEnabled gates every request and display; RemoveAds, Init(false) or a second
 * Init call clears it. Closing an interstitial reloads it with the stored request.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds.Api;

using AOT;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
	public MonoPInvokeCallbackAttribute(Type type) { }
}

public class AdmobAdvertisments : MonoBehaviour {
	public string bannerId;
	public string interId;

	/// <summary>
	/// Only every ADCNT-th Show call can display the interstitial: with 4, calls 4, 8 and 12
	/// qualify.
	/// </summary>
	private int ADCNT = 4;

	public bool isEnabled = true;

	private InterstitialAd interstitial;
	private BannerView bannerView;
	private AdRequest requestInterstitial;
	
	bool inited = false;
	int adCnt = 0;

	public void Init(bool need) {
		if (need && !inited) {
			inited = true;
			// Keeps this object across scene loads so the banner and the close handler persist.
			DontDestroyOnLoad(gameObject);
			RequestBanner();
			RequestInterstitial();
		} else {
			isEnabled = false;
		}
	}

	public void RemoveAds() {
		isEnabled = false;
		if (bannerView != null)
			bannerView.Hide();
	}

	private void RequestBanner() {
		if (isEnabled) {
			bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);

			AdRequest request = new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("ECEEA67C95E194097E23C65304B06B0F")       // My test device.
				.AddTestDevice("AF4887E808C4955337685F618A262220")
				.Build();
			
			bannerView.LoadAd(request);
		}
	}

	void RequestInterstitial() {
		if (isEnabled) {
			interstitial = new InterstitialAd(interId);
			// Create an interstitial.

			requestInterstitial = new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("ECEEA67C95E194097E23C65304B06B0F")       // My test device.
				.AddTestDevice("AF4887E808C4955337685F618A262220")
				.Build();

			interstitial.LoadAd(requestInterstitial);
			// Each close reloads with requestInterstitial, so the next qualifying Show can find an
			// ad ready.
			interstitial.AdClosed += HandleAdClosed;
		}
	}

	public void HandleAdClosed(object sender, EventArgs args) {
		if (isEnabled)
			interstitial.LoadAd(requestInterstitial);
	}

	public void Show(float time) {
		if (!isEnabled) {
			HandleAdClosed(null, null);
			return;
		}

		adCnt++;
		if (adCnt % ADCNT == 0) {
			// Any positive time only picks the delayed path; the wait itself is fixed at half a
			// second.
			if (time > 0)
				StartCoroutine(WaitAndShowAd(0.5f));
			else
				if (interstitial !=null && interstitial.IsLoaded()) {
					interstitial.Show();
				} 

		}
	}

	private IEnumerator WaitAndShowAd(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		if (interstitial !=null && interstitial.IsLoaded()) {
			interstitial.Show();
		} 
	}

	public bool IsLoaded() {
		// Once ads are disabled this reports true, so callers waiting for an ad are not blocked.
		if (!isEnabled)
			return true;
		return interstitial !=null && interstitial.IsLoaded();
	}
}

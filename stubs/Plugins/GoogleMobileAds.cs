// Stand-in for the Google Mobile Ads plug-in, the ad service, around the two files of it in
// src/GoogleMobileAds: the Api that AdmobAdvertisments calls, the Common client interfaces, and
// Android clients standing in for the device. A load succeeds at once; the clients print what the
// device would show, and a shown interstitial closes.
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Api {
  public enum AdPosition { Bottom }

  public class AdSize {
    public static readonly AdSize SmartBanner = new AdSize();
  }

  public class AdRequest {
    public const string TestDeviceSimulator = "SIMULATOR";

    public class Builder {
      public Builder AddTestDevice(string deviceId) => this;
      public AdRequest Build() => new AdRequest();
    }
  }

  public class BannerView : IAdListener {
    IGoogleMobileAdsBannerClient client;

    public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
      client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsBannerClient(this);
      client.CreateBannerView(adUnitId, adSize, position);
    }

    public void LoadAd(AdRequest request) {
      client.LoadAd(request);
    }

    public void Hide() {
      client.HideBannerView();
    }

    void IAdListener.FireAdClosed() { }
  }

  public class InterstitialAd : IAdListener {
    IGoogleMobileAdsInterstitialClient client;

    public event EventHandler<EventArgs> AdClosed;

    public InterstitialAd(string adUnitId) {
      client = GoogleMobileAdsClientFactory.GetGoogleMobileAdsInterstitialClient(this);
      client.CreateInterstitialAd(adUnitId);
    }

    public void LoadAd(AdRequest request) {
      client.LoadAd(request);
    }

    public bool IsLoaded() => client.IsLoaded();

    public void Show() {
      client.ShowInterstitial();
    }

    void IAdListener.FireAdClosed() {
      AdClosed?.Invoke(this, EventArgs.Empty);
    }
  }
}

namespace GoogleMobileAds.Common {
  public interface IAdListener {
    void FireAdClosed();
  }

  public interface IGoogleMobileAdsBannerClient {
    void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
    void LoadAd(AdRequest request);
    void HideBannerView();
  }

  public interface IGoogleMobileAdsInterstitialClient {
    void CreateInterstitialAd(string adUnitId);
    void LoadAd(AdRequest request);
    bool IsLoaded();
    void ShowInterstitial();
  }
}

namespace GoogleMobileAds.Android {
  public class AndroidBannerClient(IAdListener listener) : IGoogleMobileAdsBannerClient {
    string id;

    public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position) {
      id = adUnitId;
    }

    public void LoadAd(AdRequest request) {
      Debug.Log("Ads: banner " + id + " shown");
    }

    public void HideBannerView() {
      Debug.Log("Ads: banner " + id + " hidden");
    }
  }

  public class AndroidInterstitialClient(IAdListener listener) : IGoogleMobileAdsInterstitialClient {
    string id;
    bool loaded;

    public void CreateInterstitialAd(string adUnitId) {
      id = adUnitId;
    }

    public void LoadAd(AdRequest request) {
      // Loaded at once here; the real client fetches the ad over the network and reports the load
      // later.
      loaded = true;
    }

    public bool IsLoaded() => loaded;

    public void ShowInterstitial() {
      loaded = false;
      Debug.Log("Ads: interstitial " + id + " shown");
      // The ad closes right after it is shown, unlike the real one, which stays up until the user
      // dismisses it.
      listener.FireAdClosed();
    }
  }
}

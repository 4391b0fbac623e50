// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): interstitial and rewarded video
// ads whose loads AdServer answers at once; a show runs through to the close at once.
using System;
using System.Collections.Generic;
using AdServerStandIn;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds initialized for " + appId);
        }
    }

    public class AdRequest
    {
        public readonly List<string> TestDevices;

        private AdRequest(List<string> testDevices)
        {
            TestDevices = testDevices;
        }

        public class Builder
        {
            private readonly List<string> _testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                _testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(_testDevices));
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// What both kinds of ad share: a load that AdServer answers at once, and a show that runs
    /// from the opening to the close.
    /// </summary>
    public abstract class AdMobAd
    {
        private bool _isLoaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Load(string adUnitId, AdRequest request)
        {
            var error = AdServer.Load(adUnitId, request.TestDevices);
            _isLoaded = error == null;
            if (_isLoaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
        }

        public bool IsLoaded()
        {
            return _isLoaded;
        }

        public void Show()
        {
            if (!_isLoaded) return;
            _isLoaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Play();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Play()
        {
        }

        protected void Unload()
        {
            _isLoaded = false;
        }
    }

    public class InterstitialAd : AdMobAd
    {
        private readonly string _adUnitId;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(_adUnitId, request);
        }

        public void Destroy()
        {
            Unload();
        }
    }

    /// <summary>
    /// The one rewarded video ad of the app, loaded for one ad unit id at a time.
    /// </summary>
    public class RewardBasedVideoAd : AdMobAd
    {
        private static RewardBasedVideoAd _instance;

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance
        {
            get { return _instance ?? (_instance = new RewardBasedVideoAd()); }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(adUnitId, request);
        }

        protected override void Play()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
        }
    }
}

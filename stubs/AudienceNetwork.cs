// Stand-in for the Facebook Audience Network SDK (AudienceNetwork): interstitial and rewarded
// video ads whose loads AdServer answers at once; a show runs through to the close at once.
using System;
using AdServerStandIn;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        private readonly string _placementId;
        private bool _isLoaded;

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId)
        {
            _placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            var error = AdServer.Load(_placementId, null);
            _isLoaded = error == null;
            if (_isLoaded) InterstitialAdDidLoad?.Invoke();
            else InterstitialAdDidFailWithError?.Invoke(error);
        }

        public bool Show()
        {
            if (!_isLoaded) return false;
            _isLoaded = false;
            InterstitialAdWillLogImpression?.Invoke();
            InterstitialAdDidClose?.Invoke();
            return true;
        }

        public void Dispose()
        {
            _isLoaded = false;
        }
    }

    public class RewardedVideoAd
    {
        private readonly string _placementId;
        private bool _isLoaded;

        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdDidClick;
        public Action RewardedVideoAdComplete;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;

        public RewardedVideoAd(string placementId)
        {
            _placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            var error = AdServer.Load(_placementId, null);
            _isLoaded = error == null;
            if (_isLoaded) RewardedVideoAdDidLoad?.Invoke();
            else RewardedVideoAdDidFailWithError?.Invoke(error);
        }

        public bool Show()
        {
            if (!_isLoaded) return false;
            _isLoaded = false;
            RewardedVideoAdWillLogImpression?.Invoke();
            RewardedVideoAdComplete?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
            return true;
        }

        public void Dispose()
        {
            _isLoaded = false;
        }
    }
}

// Stand-in for the Facebook Audience Network SDK (AudienceNetwork): interstitial and rewarded
// video ads whose loads AdServer answers at once; a show runs through to the close at once.
using System;
using AdServerStandIn;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// What both kinds of ad share: a load that AdServer answers at once, and one show a load.
    /// </summary>
    public abstract class AudienceNetworkAd
    {
        private readonly string _placementId;
        private bool _isLoaded;

        protected AudienceNetworkAd(string placementId)
        {
            _placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        protected void Load(Action didLoad, Action<string> didFail)
        {
            var error = AdServer.Load(_placementId, null);
            _isLoaded = error == null;
            if (_isLoaded) didLoad?.Invoke();
            else didFail?.Invoke(error);
        }

        /// <summary>
        /// Whether a loaded ad is there to show; a show uses it up.
        /// </summary>
        protected bool TakeLoaded()
        {
            var loaded = _isLoaded;
            _isLoaded = false;
            return loaded;
        }

        public void Dispose()
        {
            _isLoaded = false;
        }
    }

    public class InterstitialAd : AudienceNetworkAd
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;

        public InterstitialAd(string placementId) : base(placementId)
        {
        }

        public void LoadAd()
        {
            Load(InterstitialAdDidLoad, InterstitialAdDidFailWithError);
        }

        public bool Show()
        {
            if (!TakeLoaded()) return false;
            InterstitialAdWillLogImpression?.Invoke();
            InterstitialAdDidClose?.Invoke();
            return true;
        }
    }

    public class RewardedVideoAd : AudienceNetworkAd
    {
        public Action RewardedVideoAdDidLoad;
        public Action<string> RewardedVideoAdDidFailWithError;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdDidClick;
        public Action RewardedVideoAdComplete;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;

        public RewardedVideoAd(string placementId) : base(placementId)
        {
        }

        public void LoadAd()
        {
            Load(RewardedVideoAdDidLoad, RewardedVideoAdDidFailWithError);
        }

        public bool Show()
        {
            if (!TakeLoaded()) return false;
            RewardedVideoAdWillLogImpression?.Invoke();
            RewardedVideoAdComplete?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
            return true;
        }
    }
}

/*
 * Wraps one AdMob interstitial for a single placement on top of AdBase. The constructor creates
 * the InterstitialAd and subscribes to its events, which become AdBase's LoadSuccess, LoadError
 * and AdClosed. Those overrides update the base flags and then report to AdMobAdController, which
 * forwards to AdsGroupController. Readiness is read from the SDK object, not from the base flags.
 */
using System;
using GoogleMobileAds.Api;

namespace BrasaNor
{
    public class AdMobPageUnit : AdBase
    {
        private InterstitialAd _interstitialAd;

        public AdMobPageUnit(string placementId):base(placementId)
        {
            _interstitialAd = new InterstitialAd(placementId);


            _interstitialAd.OnAdLoaded += HandleOnAdLoaded;
            _interstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            _interstitialAd.OnAdOpening += HandleOnAdOpened;
            _interstitialAd.OnAdClosed += HandleOnAdClosed;
            _interstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;

            LogTag = "AdMobPageUnit";
        }


        public void DestroyAd()
        {
            IsDestroy = true;
            _interstitialAd.Destroy();
        }

        /// <summary>
        /// Overrides the flag-based check, so the AdBase StartLoad and StartShow guards follow the
        /// SDK's loaded state; IsDestroy is not consulted here.
        /// </summary>
        public override bool IsAdReady()
        {
            return _interstitialAd.IsLoaded();
        }

        protected override void LoadAd()
        {
            AdRequest request;

            // In test mode the configured test device is added to the request.
            if (AdsGroupController.Instance.IsAdMobTest)
                request = new AdRequest.Builder().AddTestDevice(AdsGroupController.Instance.AdMobTestDevice).Build();
            else
                request = new AdRequest.Builder().Build();

            _interstitialAd.LoadAd(request);
        }

        protected override void ShowAd()
        {
            // Show is skipped if the interstitial is no longer loaded, and no close is reported in
            // that case.
            if (_interstitialAd.IsLoaded())
            {
                _interstitialAd.Show();
            }
        }

        protected override void LoadSuccess()
        {
            base.LoadSuccess();
            AdMobAdController.Instance.OnAdLoadReady(PlacementId);
        }

        protected override void LoadError(String error,bool isNoFill)
        {
            base.LoadError(error,isNoFill);
            AdMobAdController.Instance.OnAdLoadError(PlacementId,isNoFill);
        }

        protected override void AdClosed(bool isShowSuccess)
        {
            base.AdClosed(isShowSuccess);
            // The unit is destroyed and removed from the controller map before the close is
            // reported. From then on the controller's IsAdReady finds no unit and returns false
            // for this placement.
            AdMobAdController.Instance.DestroyAd(AdsType.Page,PlacementId);
            AdMobAdController.Instance.OnAdClosed(UnitId,isShowSuccess);
        }

        private void HandleOnAdLoaded(object sender, EventArgs args)
        {
            LoadSuccess();
        }

        private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            // No fill is detected only by an exact match on the message text "No fill".
            LoadError(args.Message,args.Message.Equals("No fill"));
        }

        private void HandleOnAdOpened(object sender, EventArgs args)
        {
            LogTool.Log(GetLogTag() + " Open ");
        }

        private void HandleOnAdClosed(object sender, EventArgs args)
        {
            LogTool.Log(GetLogTag() + " Closed ");
            // Every close is reported as a successful show.
            AdClosed(true);
        }

        private void HandleOnAdLeavingApplication(object sender, EventArgs args)
        {
            // Leaving the app counts as a click on a page ad.
            AdsGroupController.Instance.OnAdClick(AdsType.Page);
            LogTool.Log(GetLogTag() + " LeavingApplication ");
        }
    }
}

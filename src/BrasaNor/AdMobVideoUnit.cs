/*
 * Drives the single AdMob rewarded video player that every placement shares. All load and show
 * state is static, so every AdMobVideoUnit instance reads and writes the same flags. The first
 * instance built subscribes to the player's events; later ones only record their own placement id.
 * StartLoad starts a load tagged with _lastPlacementId, and the handlers report the result for
 * that id through AdMobAdController. StartShow plays the loaded video, and its close reports
 * success only if a reward event came first.
 */
using System;
using GoogleMobileAds.Api;

namespace BrasaNor
{
    public class AdMobVideoUnit 
    {
        /// <summary>
        /// These flags are static: there is one player, so there is one load and show state for all
        /// placements.
        /// </summary>
        private static bool _isReady;
        private static bool _isInShow;
        private static bool _isInLoad;
        private static bool _isShowSuccess;
        private static bool _isDestroy;
        private static int _loadTimes;

        private static int _unitId;

        private string LogTag;

        /// <summary>
        /// Placement id of the most recent request. Load callbacks report this id and not the
        /// receiving instance's own, because the handlers belong to whichever instance subscribed
        /// first.
        /// </summary>
        private static string _lastPlacementId;
        private string PlacementId;

        private static RewardBasedVideoAd _rewardBasedVideoAd;


        public AdMobVideoUnit(string placementId)
        {
            // Subscribes only once, so events are not delivered twice when more placements are
            // created.
            if (_rewardBasedVideoAd == null)
            {
                _rewardBasedVideoAd = RewardBasedVideoAd.Instance;
                _rewardBasedVideoAd.OnAdLoaded += HandleRewardBasedVideoLoaded;
                _rewardBasedVideoAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                _rewardBasedVideoAd.OnAdOpening += HandleRewardBasedVideoOpened;
                _rewardBasedVideoAd.OnAdStarted += HandleRewardBasedVideoStarted;
                _rewardBasedVideoAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
                _rewardBasedVideoAd.OnAdClosed += HandleRewardBasedVideoClosed;
                _rewardBasedVideoAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            }

            LogTag = "AdMobVideoUnit";
            PlacementId = placementId;
        }

        public void StartLoad()
        {
            // While the player is destroyed, showing or holding a ready video, a request for any
            // other placement fails at once as a non-no-fill error. A request for the same
            // placement falls through to the checks below.
            if (_isDestroy || _isInShow || _isReady)
            {
                

                if (PlacementId != _lastPlacementId)
                {
                    AdMobAdController.Instance.OnAdLoadError(PlacementId,false);
                    return;
                }
            }

            if (_isInLoad)
                return;
            // The ready flag is refreshed from the player, so a video loaded earlier is reported
            // ready without a new request.
            _isReady = _rewardBasedVideoAd.IsLoaded();
            if (_isReady)
            {
                AdMobAdController.Instance.OnAdLoadReady(PlacementId);
                return;
            }

            _isInLoad = true;
            _loadTimes++;
            AdRequest request;

            if (AdsGroupController.Instance.IsAdMobTest)
                request = new AdRequest.Builder().AddTestDevice(AdsGroupController.Instance.AdMobTestDevice).Build();
            else
                request = new AdRequest.Builder().Build();


            // Set before LoadAd so the load callbacks can say which placement they belong to.
            _lastPlacementId = PlacementId;
            _rewardBasedVideoAd.LoadAd(request, PlacementId);
            LogTool.Log("StartLoad ad " + GetLogTag() + "  loadTimes " + _loadTimes);
        }


        public void StartShow(int unitId)
        {
            _unitId = unitId;
            // The flag says ready but the player has no video, so the show is reported closed
            // without success.
            if (_isReady && !_rewardBasedVideoAd.IsLoaded())
            {
                _isReady = false;
                AdMobAdController.Instance.OnAdClosed(unitId,false);
                return;
            }

            // When nothing is ready, this returns without reporting a close.
            if (!_isReady) return;
            // Ready is cleared before Show, so a second StartShow during playback returns early.
            _isReady = false;
            _isInShow = true;
            _rewardBasedVideoAd.Show();
        }

        public bool IsAdReady()
        {
            return _rewardBasedVideoAd.IsLoaded();
        }


        private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            _isInLoad = false;
            _isReady = true;
            // Reports _lastPlacementId, the placement whose request produced this load.
            AdMobAdController.Instance.OnAdLoadReady(_lastPlacementId);
        

            LogTool.Log(GetLogTag() + " loaded.");
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            _isInLoad = false;
            _isReady = false;
            AdMobAdController.Instance.OnAdLoadError(_lastPlacementId,args.Message.Equals("No fill"));
            LogTool.Log(GetLogTag() + " loadedError " + args.Message);
        }

        private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            LogTool.Log(GetLogTag() + " VideoOpened ");
        }

        private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
        {
        }

        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            
            // All flags are cleared, then the close is reported with the reward flag. That flag is
            // reset afterwards, so the next show starts at false.
            _isInShow = false;
            _isReady = false;
            _isInLoad = false;
            LogTool.Log(GetLogTag() + " closed ");
           AdsGroupController.Instance.OnUnitClosed(_unitId,_isShowSuccess);
            _isShowSuccess = false;
        }

        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            LogTool.Log(GetLogTag() + " ShowSuccess ");
            // This is the only place a show is marked successful; a close without a reward reports
            // false.
            _isShowSuccess = true;
        }

        private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            // Leaving the app counts as a click on a video ad.
            AdsGroupController.Instance.OnAdClick(AdsType.Video);
        }

        protected string GetLogTag()
        {
            return LogTag + " " + _unitId + " " + PlacementId + " ";
        }
    }
}

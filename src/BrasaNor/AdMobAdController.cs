/*
 * Singleton that sends AdMob load, show and readiness requests to per-placement units.
 * Interstitial (page) units and rewarded video units live in separate maps keyed by placement id.
 * Every public method does nothing, or returns false, until Init has run, so Init must come first.
 * Load and close results from the units come back through OnAdLoadReady, OnAdLoadError and
 * OnAdClosed and are forwarded to AdsGroupController. Page units are rebuilt on each load, while a
 * video unit stays in its map once it is created.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace BrasaNor
{
    public class AdMobAdController
    {
        private static AdMobAdController _instance = new AdMobAdController();

        /// <summary>
        /// Set once by Init and checked by every other public method.
        /// </summary>
        private bool _isInit;
        

        /// <summary>
        /// One page unit per placement id; DestroyAd removes entries.
        /// </summary>
        private Dictionary<string, AdMobPageUnit> _adMobPageUnits = new Dictionary<string, AdMobPageUnit>();

        /// <summary>
        /// One video unit per placement id; no method here removes entries.
        /// </summary>
        private Dictionary<string, AdMobVideoUnit> _adMobVideoUnits = new Dictionary<string, AdMobVideoUnit>();

        public static AdMobAdController Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
            // A second Init returns here, so the SDK is initialized only once.
            if (_isInit)
                return;

            _isInit = true;
            MobileAds.Initialize(SdkIds.AdMobId);
        }


        public void ShowAds(AdsType adsType, int unitId, string placementId)
        {
            if (!_isInit)
                return;
            switch (adsType)
            {
                case AdsType.Page:
                    AdMobPageUnit pageUnit;
                    _adMobPageUnits.TryGetValue(placementId, out pageUnit);
                    // An unknown placement id is ignored, and no close is reported for it.
                    if (pageUnit != null)
                        pageUnit.StartShow(unitId);
                    break;
                case AdsType.Video:
                    AdMobVideoUnit videoUnit;
                    _adMobVideoUnits.TryGetValue(placementId, out videoUnit);
                    if (videoUnit != null)
                        videoUnit.StartShow(unitId);
                    break;
            }
        }

        public void LoadAds(AdsType adsType, string placementId)
        {
            if (!_isInit)
                return;

            // Any existing page unit is destroyed and dropped first, so CreateUnitIfMissing builds
            // a new interstitial for every page load. For video this step does nothing and the
            // existing unit is reused.
            DestroyAd(adsType, placementId);
            CreateUnitIfMissing(adsType, placementId);
            switch (adsType)
            {
                case AdsType.Page:
                    AdMobPageUnit pageUnit;
                    _adMobPageUnits.TryGetValue(placementId, out pageUnit);
                    // CreateUnitIfMissing above guarantees an entry exists, so the lookup cannot
                    // return null here.
                    pageUnit.StartLoad();
                    break;
                case AdsType.Video:
                    AdMobVideoUnit videoUnit;
                    _adMobVideoUnits.TryGetValue(placementId, out videoUnit);
                    videoUnit.StartLoad();
                    break;
            }
        }


        public void DestroyAd(AdsType adsType, string placementId)
        {
            if (!_isInit)
                return;
            // Only the Page case is handled; a video placement id passes through with no effect.
            switch (adsType)
            {
                
                case AdsType.Page:
                    AdMobPageUnit pageUnit;
                    _adMobPageUnits.TryGetValue(placementId, out pageUnit);
                    if (pageUnit != null)
                    {
                        pageUnit.DestroyAd();
                        _adMobPageUnits.Remove(placementId);
                    }

                    break;
               
            }
        }


        /// <summary>
        /// Adds a unit only when the placement id has no entry, so repeated calls keep the existing
        /// unit.
        /// </summary>
        private void CreateUnitIfMissing(AdsType adsType, string placementId)
        {
            switch (adsType)
            {
            
                case AdsType.Page:
                    if (!_adMobPageUnits.ContainsKey(placementId))
                    {
                        AdMobPageUnit unit = new AdMobPageUnit(placementId);
                        _adMobPageUnits.Add(placementId, unit);
                    }

                    break;
                case AdsType.Video:
                    if (!_adMobVideoUnits.ContainsKey(placementId))
                    {
                        AdMobVideoUnit unit = new AdMobVideoUnit(placementId);
                        _adMobVideoUnits.Add(placementId, unit);
                    }

                    break;
            }
        }


        public bool IsAdReady(AdsType adsType, string placementId)
        {
            if (!_isInit)
                return false;
            switch (adsType)
            {
             
                case AdsType.Page:
                    AdMobPageUnit pageUnit;
                    _adMobPageUnits.TryGetValue(placementId, out pageUnit);
                    // A missing unit counts as not ready instead of failing the lookup.
                    return pageUnit != null && pageUnit.IsAdReady();
                case AdsType.Video:
                    AdMobVideoUnit videoUnit;
                    _adMobVideoUnits.TryGetValue(placementId, out videoUnit);
                    return videoUnit != null && videoUnit.IsAdReady();
            }

            // Reached for any AdsType other than Page or Video.
            return false;
        }

        /// <summary>
        /// This method and the two below are the return path from the units to AdsGroupController.
        /// Before Init they drop the event.
        /// </summary>
        public void OnAdLoadReady(string placementId)
        {
            if (!_isInit)
                return;

            AdsGroupController.Instance.OnPlacementReady(placementId);
        }

        public void OnAdLoadError(string placementId, bool isNoFill)
        {
            if (!_isInit)
                return;
            AdsGroupController.Instance.OnPlacementLoadError(placementId, isNoFill);
        }

        public void OnAdClosed(int unitId, bool success)
        {
            if (!_isInit)
                return;
            AdsGroupController.Instance.OnUnitClosed(unitId,success);
        }
    }
}

/*
 * Keeps one Audience Network wrapper per placement id, in separate dictionaries for interstitial
 * (Page) and rewarded video (Video) ads. PlatformController routes load, show and ready calls
 * here, and LoadAds creates a unit on demand. Units report back through OnAdLoadReady,
 * OnAdLoadError and OnAdClosed, which forward to AdsGroupController. Each unit's close handling
 * calls DestroyAd, which removes it from the dictionary, so the next load for that placement
 * builds a fresh unit.
 */
using System.Collections.Generic;
using UnityEngine;
using AudienceNetwork;

namespace BrasaNor
{
public class FaceBookAdController
{
    /// <summary>
    /// Created eagerly when the class is first used.
    /// </summary>
    private static FaceBookAdController _instance = new FaceBookAdController();

    public static FaceBookAdController Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Both dictionaries are keyed by placement id and are separate, so one id can appear in both.
    /// </summary>
    private readonly Dictionary<string, FaceBookPageUnit> _pageUnits = new Dictionary<string, FaceBookPageUnit>();
    private readonly Dictionary<string, FaceBookVideoUnit> _videoUnits = new Dictionary<string, FaceBookVideoUnit>();

    public FaceBookAdController()
    {

    }

    /// <summary>
    /// A missing unit or an unsupported type is silently ignored. unitId is passed on so the unit
    /// can report which configured unit closed.
    /// </summary>
    public void ShowAds(AdsType adsType, int unitId, string placementID)
    {
        switch (adsType)
        {
            case AdsType.Page:
                FaceBookPageUnit pageUnit;
                _pageUnits.TryGetValue(placementID, out pageUnit);
                if (pageUnit != null)
                {
                    pageUnit.StartShow(unitId);
                }
                break;
            case AdsType.Video:
                FaceBookVideoUnit unit;
                _videoUnits.TryGetValue(placementID, out unit);
                if (unit != null)
                {
                    unit.StartShow(unitId);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// CreateUnitIfMissing guarantees the dictionary entry exists, so the lookups below never come
    /// back null for Page or Video.
    /// </summary>
    public void LoadAds(AdsType adsType, string placementId)
    {
        CreateUnitIfMissing(adsType, placementId);
        switch (adsType)
        {
            case AdsType.Page:
                FaceBookPageUnit pageUnit;
                _pageUnits.TryGetValue(placementId, out pageUnit);
                pageUnit.StartLoad();
                break;
            case AdsType.Video:
                FaceBookVideoUnit unit;
                _videoUnits.TryGetValue(placementId, out unit);
                unit.StartLoad();
                break;
            // Other ad types neither create a unit nor load.
            default:
                break;
        }
    }

    /// <summary>
    /// Creates a unit only when none exists. Construction registers the SDK ad with
    /// AdsGroupController.AdObject, so AdsGroupController.Init must have run.
    /// </summary>
    private void CreateUnitIfMissing(AdsType adsType, string placementId)
    {
        switch (adsType)
        {
            case AdsType.Page:
                if (!_pageUnits.ContainsKey(placementId))
                {
                    var pageUnit = new FaceBookPageUnit(placementId);
                    _pageUnits.Add(placementId, pageUnit);
                }
                break;
            case AdsType.Video:
                if (!_videoUnits.ContainsKey(placementId))
                {
                    var unit = new FaceBookVideoUnit(placementId);
                    _videoUnits.Add(placementId, unit);
                }
                break;
            default:
                break;
        }
    }

    public bool IsAdReady(AdsType adsType, string placementId)
    {
        switch (adsType)
        {
            case AdsType.Page:
                FaceBookPageUnit pageUnit;
                _pageUnits.TryGetValue(placementId, out pageUnit);
                // False when no unit exists for the placement, either because it was never loaded
                // or because it was destroyed after closing.
                return pageUnit != null && pageUnit.IsAdReady();
            case AdsType.Video:
                FaceBookVideoUnit unit;
                _videoUnits.TryGetValue(placementId, out unit);
                return unit != null && unit.IsAdReady();
        }
        return false;
    }

    public void DestroyAd(AdsType adsType, string placementId)
    {
        switch (adsType)
        {
            case AdsType.Page:
                FaceBookPageUnit pageUnit;
                _pageUnits.TryGetValue(placementId, out pageUnit);
                if (pageUnit != null)
                {
                    // Disposes the SDK object and drops the entry. This does nothing if the
                    // placement has no unit.
                    pageUnit.DestroyAd();
                    _pageUnits.Remove(placementId);
                }
                break;
            case AdsType.Video:
                FaceBookVideoUnit unit;
                _videoUnits.TryGetValue(placementId, out unit);
                if (unit != null)
                {
                    unit.DestroyAd();
                    _videoUnits.Remove(placementId);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// These three forwarders connect the unit callbacks to the group controller's placement-wide
    /// state updates.
    /// </summary>
    public void OnAdLoadReady(string placementId)
    {
        AdsGroupController.Instance.OnPlacementReady(placementId);
    }

    public void OnAdLoadError(string placementId, bool isNoFill)
    {
        AdsGroupController.Instance.OnPlacementLoadError(placementId, isNoFill);
    }

    public void OnAdClosed(int unitId, bool success)
    {
        AdsGroupController.Instance.OnUnitClosed(unitId, success);
    }
}
}

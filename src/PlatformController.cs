/*
 * Dispatches ad load, show and readiness calls to the Facebook or AdMob controller based on the
 * platform value. Other platforms do nothing on load or show and report not ready. Init sets up
 * only the AdMob controller, because Facebook units are created lazily on their first load.
 */
using UnityEngine;

public class PlatformController
{
    /// <summary>
    /// Created eagerly when the class is first used.
    /// </summary>
    private static PlatformController _instance = new PlatformController();
    public static PlatformController Instance
    {
        get
        {
            return _instance;
        }
    }

    // 初始化
    public void Init()
    {
        BrasaNor.AdMobAdController.Instance.Init();
    }

    #region 广告流程
    /// <summary>
    /// 跟平台请求广告
    /// </summary>
    /// <param name="adsPlatform">广告平台的名字</param>
    /// <param name="unitId">广告单元的Id</param>
    /// <param name="adsType">广告的类型</param>
    /// <param name="placementId">请求的Id</param>
    public void LoadAd(AdsPlatform adsPlatform, int unitId,AdsType adsType,string placementId)
    {
        LogTool.LogDebug(adsPlatform);
        // The request is tracked before routing, even for platforms that then do nothing.
        TrackEvent.AdRequireTrack(adsType, unitId);
        switch (adsPlatform)
        {
            case AdsPlatform.Facebook:
                BrasaNor.FaceBookAdController.Instance.LoadAds(adsType, placementId);
                break;
            case AdsPlatform.AdMob:
                BrasaNor.AdMobAdController.Instance.LoadAds(adsType, placementId);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 展示广告的方法
    /// </summary>
    /// <param name="adsPlatform">广告平台的名字</param>
    /// <param name="unitId">广告单元的Id</param>
    /// <param name="adsType">广告的类型</param>
    /// <param name="placementId">请求的Id</param>
    public void ShowAd(AdsPlatform adsPlatform, int unitId, AdsType adsType, string placementId)
    {
        // Unsupported platforms fall through silently, so nothing is shown and no close callback
        // will follow.
        switch (adsPlatform)
        {
            case AdsPlatform.Facebook:
                BrasaNor.FaceBookAdController.Instance.ShowAds(adsType, unitId, placementId);
                break;
            case AdsPlatform.AdMob:
                BrasaNor.AdMobAdController.Instance.ShowAds(adsType, unitId, placementId);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 平台的方法是否已经准备完毕
    /// </summary>
    /// <param name="adsPlatform">广告平台的名字</param>
    /// <param name="adsType">广告的类型</param>
    /// <param name="placementId">请求的Id</param>
    /// <returns></returns>
    public bool IsReady(AdsPlatform adsPlatform, AdsType adsType, string placementId)
    {
        switch (adsPlatform)
        {
            case AdsPlatform.Facebook:
                return BrasaNor.FaceBookAdController.Instance.IsAdReady(adsType, placementId);
            case AdsPlatform.AdMob:
                // Readiness comes from the platform's unit for the placement, not from the AdUnit
                // flags that AdsGroupController keeps.
                return BrasaNor.AdMobAdController.Instance.IsAdReady(adsType, placementId);
            default:
                return false;
        }
    }

    /// <summary>
    /// Simulates a load result by price tier. Random.Range(0, 101) yields 0 to 100, so
    /// readyChance = 15 gives a 15/101 chance of success, and prices outside 1 to 5 keep
    /// readyChance = 100 (about 99%).
    /// </summary>
    private void TestReady(int unitId)
    {
        // Needs a known unit id, because GetAdUnitById returns null for an unknown one and the
        // next line reads from it.
        var unit = BrasaNor.AdsGroupController.Instance.GetAdUnitById(unitId);
        var readyChance = 100;
        if (unit.AdsUnitsData.price == 1)
        {
            readyChance = 15;
        }
        else if (unit.AdsUnitsData.price == 2)
        {
            readyChance = 30;
        }
        else if (unit.AdsUnitsData.price == 3)
        {
            readyChance = 30;
        }
        else if (unit.AdsUnitsData.price == 4)
        {
            readyChance = 30;
        }
        else if (unit.AdsUnitsData.price == 5)
        {
            readyChance = 98;
        }
        // The result is delivered at once through the group controller's callbacks, and failures
        // pass isNoFill false, so a simulated failure never puts a unit into no-fill wait.
        if (UnityEngine.Random.Range(0, 101) < readyChance)
        {
            BrasaNor.AdsGroupController.Instance.OnPlacementReady(unit.AdsUnitsData.placementID);
        }
        else
        {
            BrasaNor.AdsGroupController.Instance.OnPlacementLoadError(unit.AdsUnitsData.placementID,false);
        }
    }
    #endregion
}

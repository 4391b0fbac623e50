/*
 * Wraps one Audience Network rewarded video for a placement, connecting SDK callbacks to AdBase
 * load and close handling and reporting through FaceBookAdController. A show counts as successful
 * only when the SDK's completion callback has set IsShowSuccess before the close. If the activity
 * is destroyed without a close, it reports failure instead. Each close removes the unit from the
 * controller, so later loads create a fresh one.
 */
using AudienceNetwork;
using UnityEngine;
using System;

namespace BrasaNor
{
public class FaceBookVideoUnit : AdBase
{
    /// <summary>
    /// Public SDK object, created and registered in the constructor with
    /// AdsGroupController.AdObject, which must already be set.
    /// </summary>
    public RewardedVideoAd RewardedVideoAd;
    private bool _didClose;

    public FaceBookVideoUnit(string placementID):base(placementID)
    {
        LogTag = "FaceBookVideoUnits";
        RewardedVideoAd = new RewardedVideoAd(PlacementId);
        RewardedVideoAd.Register(AdsGroupController.AdObject);
        RewardedVideoAd.RewardedVideoAdDidLoad = delegate () {LoadSuccess();};
        RewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error) {
            // A no-fill is recognised only by the exact error text "No fill".
            LoadError(error, error == "No fill");
        };

        // Indicates that the ad impression has been logged by the SDK.
        RewardedVideoAd.RewardedVideoAdWillLogImpression = delegate() {
            LogTool.Log("RewardedVideo ad logged impression.");
        };

        // Indicates that the ad was clicked by the user.
        RewardedVideoAd.RewardedVideoAdDidClick = delegate()
        {
            AdsGroupController.Instance.OnAdClick(AdsType.Video);
            LogTool.Log("RewardedVideo ad clicked.");
        };

        // The rewarded video completed successfully
        RewardedVideoAd.RewardedVideoAdComplete = delegate (){
            // The only place IsShowSuccess is set here. Without completion, the close reports
            // false.
            IsShowSuccess = true;
            LogTool.Log(GetLogTag() + "RewardedVideo ad Complete.");
        };

        // The rewarded video has been closed
        RewardedVideoAd.RewardedVideoAdDidClose = delegate() {
            LogTool.Log("Rewarded video ad did close.");
            // Set before AdClosed so the activity-destroyed handler does not report a second
            // close.
            _didClose = true;
            AdClosed(IsShowSuccess);
            if (RewardedVideoAd != null)
            {
                RewardedVideoAd.Dispose();
            }
        };

        // The rewarded video activity has been destroyed
        RewardedVideoAd.rewardedVideoAdActivityDestroyed = delegate() {
            if (!_didClose) {
                LogTool.Log("Rewarded video activity destroyed without being closed first.");
                LogTool.Log("Game should resume. User should not get a reward.");
                // Reports an unsuccessful show, so no video count or success tracking follows.
                AdClosed(false);
            }
        };    
    }

    public void DestroyAd()
    {
        RewardedVideoAd.Dispose();
    }

    public override bool IsAdReady()
    {
        return IsReady;
    }

    protected override void LoadAd()
    {
        RewardedVideoAd.LoadAd();
    }

    protected override void ShowAd()
    {
        RewardedVideoAd.Show();
    }

    protected override void LoadSuccess()
    {
        base.LoadSuccess();
        // After the base handling, notifies the group controller so every unit on this placement
        // becomes ready.
        FaceBookAdController.Instance.OnAdLoadReady(PlacementId);
    }

    protected override void LoadError(string error, bool isNoFill)
    {
        base.LoadError(error, isNoFill);
        FaceBookAdController.Instance.OnAdLoadError(PlacementId, isNoFill);
    }

    /// <summary>
    /// Removes this unit from the controller, then passes the real result on, so AdsGroupController
    /// counts only completed videos.
    /// </summary>
    protected override void AdClosed(bool isShowSuccess)
    {
        base.AdClosed(isShowSuccess);
        FaceBookAdController.Instance.DestroyAd(AdsType.Video, PlacementId);
        FaceBookAdController.Instance.OnAdClosed(UnitId, isShowSuccess);
    }
}
}

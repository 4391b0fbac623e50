/*
 * Wraps one Audience Network interstitial for a placement, connecting SDK callbacks to AdBase load
 * and close handling and reporting through FaceBookAdController. A close, whether from the close
 * callback or from the activity being destroyed before closing, reports the ad as closed. That
 * report removes this unit from the controller, so the next load creates a new one.
 */
using AudienceNetwork;
using UnityEngine;

namespace BrasaNor
{
public class FaceBookPageUnit : AdBase
{
    private InterstitialAd _interstitialAd;
    private bool _didClose;

    public FaceBookPageUnit(string placementID) : base(placementID)
    {
        LogTag = "FaceBookPageUnits";
        _interstitialAd = new InterstitialAd(placementID);
        _interstitialAd.Register(AdsGroupController.AdObject);
        // Load results go through the overridden LoadSuccess and LoadError, and a no-fill is
        // recognised only by the exact error text "No fill".
        _interstitialAd.InterstitialAdDidLoad = delegate(){LoadSuccess();};
        _interstitialAd.InterstitialAdDidFailWithError = delegate (string error){
            LoadError(error,error == "No fill");
        };

        // Indicates that the ad impression has been logged
        _interstitialAd.InterstitialAdWillLogImpression = delegate(){
            LogTool.Log(GetLogTag() + "Interstitial ad logged impression.");
        };

        // Indicates the interstitial was clicked by the user
        _interstitialAd.InterstitialAdDidClick = delegate(){
            AdsGroupController.Instance.OnAdClick(AdsType.Page);
            LogTool.Log(GetLogTag() + "Interstitial ad clicked.");
        };

        // Indicates the interstitial has been closed
        _interstitialAd.InterstitialAdDidClose = delegate() {
            // Reports the close before disposing. _didClose then stops the activity-destroyed
            // handler from reporting a second close.
            AdClosed(true);
            _didClose = true;
            if (_interstitialAd != null)
            {
                _interstitialAd.Dispose();
            }
        };

        // Indicates the interstitial activity has been destroyed
        _interstitialAd.interstitialAdActivityDestroyed = delegate ()
        {
            // Clears the ready and showing state whether or not a close was already reported.
            IsReady = false;
            IsInShow = false;
            if (!_didClose)
            {
                LogTool.Log(GetLogTag() + "Interstitial activity destroyed without being closed first.");
                LogTool.Log("Game should resume.");
                AdClosed(true);
            }
        };
    }

    public void DestroyAd()
    {
        _interstitialAd.Dispose();
    }

    protected override void LoadAd()
    {
        _interstitialAd.LoadAd();
    }

    protected override void ShowAd()
    {
        _interstitialAd.Show();
    }

    protected override void LoadSuccess()
    {
        base.LoadSuccess(); 
        // After the base handling, notifies the group controller so every unit on this placement
        // becomes ready.
        FaceBookAdController.Instance.OnAdLoadReady(PlacementId);
    }

    protected override void LoadError(string error,bool isNoFill)
    {
        base.LoadError(error, isNoFill);
        FaceBookAdController.Instance.OnAdLoadError(PlacementId, isNoFill);
    }

    public override bool IsAdReady()
    {
        return IsReady;
    }
    /// <summary>
    /// Removes this unit from the controller, then reports every interstitial close to the group
    /// controller as a successful show.
    /// </summary>
    protected override void AdClosed(bool isShowSuccess)
    {
        base.AdClosed(isShowSuccess);
        FaceBookAdController.Instance.DestroyAd(AdsType.Page,PlacementId);
        FaceBookAdController.Instance.OnAdClosed(UnitId, true);
    }
}
}

/*
 * Holds the state of one configured ad unit and passes its load and show requests to
 * PlatformController by platform, type and placement id. Its flags are public fields. The code
 * here sets IsInLoad and IsInShow, and only reads the ready, no-fill and destroy fields. Readiness
 * expires after limitMinutes, and a no-fill mark blocks loads until noFillWait seconds have
 * passed. Page units do nothing while AdsGroupController.NoPage is set.
 */
using UnityEngine;

namespace BrasaNor
{
    public class AdUnit
    {
        public bool IsInLoad;
        public AdsUnitsData AdsUnitsData;
        public bool IsReady;
        public bool IsInShow;
        public bool IsDestroy;
        public int QueueID;
        public float ReadyTime;
        public bool IsFreshReady;
        public bool IsInNoFill;
        public float NoFillStartTime;

        private int _loadTimes;
        private string LogTag;

        public AdUnit(AdsUnitsData adsUnitsData)
        {
            LogTag = "AdUnit ";
            AdsUnitsData = adsUnitsData;
            IsDestroy = false;
            IsReady = false;
            IsFreshReady = false;
            IsInLoad = false;
            IsInShow = false;
            IsInNoFill = false;
            NoFillStartTime = 0;
            ReadyTime = 0;
        }

        public void StartLoad()
        {
            // While NoPage is set, page units neither load, show nor count as ready.
            if (AdsUnitsData.type == (int) AdsType.Page && AdsGroupController.Instance.NoPage) return;

            // Units still inside their no-fill wait are skipped so a placement without fill is not
            // requested again right away; a destroyed unit is not loaded again.
            if (IsInLoad || IsDestroy || IsAdReady() || IsInNoFillWithRefreshNoFillState())
                return;
            _loadTimes++;

            IsInLoad = true;
            LogTool.Log(LogTag + "StartLoad ad " + AdsUnitsData.id + " " + AdsUnitsData.placementID + "  loadTimes" +
                        _loadTimes);

            PlatformController.Instance.LoadAd((AdsPlatform) AdsUnitsData.platform, AdsUnitsData.id,
                (AdsType) AdsUnitsData.type, AdsUnitsData.placementID);
        }


        public bool StartShow()
        {
            if (AdsUnitsData.type == (int) AdsType.Page && AdsGroupController.Instance.NoPage) return false;

            if (IsDestroy)
                return false;
            // A unit that is already showing is not ready, so a second StartShow reports a failed
            // close.
            if (IsAdReady())
            {
                LogTool.Log(LogTag + "StartShow ad " + AdsUnitsData.id + " " + AdsUnitsData.placementID);
                IsInShow = true;
                // The group controller is told the placement is showing before the platform call.
                AdsGroupController.Instance.OnChangeShow(AdsUnitsData.placementID, true);

                PlatformController.Instance.ShowAd((AdsPlatform) AdsUnitsData.platform, AdsUnitsData.id,
                    (AdsType) AdsUnitsData.type, AdsUnitsData.placementID);

                return true;
            }

            // A unit that is not loaded, has expired or is showing is reported as a closed unit
            // without success.
            AdsGroupController.Instance.OnUnitClosed(AdsUnitsData.id,false);
            return false;
        }


        public void Destroy()
        {
            // Sets no flag itself; it asks the group controller to mark the placement destroyed.
            if (IsDestroy) return;
            AdsGroupController.Instance.OnChangeDestroy(AdsUnitsData.placementID, true);
        }

        public bool IsInNoFillWithRefreshNoFillState()
        {
            if (!IsInNoFill) return false;
            // Example: with noFillWait 30 and NoFillStartTime 100, at Time.time 131 the wait is
            // over, the controller is asked to clear the state and false is returned. At 120 the
            // result is still true.
            float curTime = Time.time;
            float deltaTime = curTime - NoFillStartTime;
            if (deltaTime > AdsUnitsData.noFillWait)
            {
                AdsGroupController.Instance.OnUnitClearNoFillState(AdsUnitsData.placementID);
                return false;
            }

            return true;
        }

        protected bool IsAdReady()
        {
            if (AdsUnitsData.type == (int) AdsType.Page && AdsGroupController.Instance.NoPage) return false;
            if (IsDestroy)
                return false;
            // Ready means loaded, not showing and not past limitMinutes.
            return IsReady && !IsInShow && !IsTimeout();
        }

        protected bool IsTimeout()
        {
            if (IsDestroy) return false;
            // A limitMinutes of 0 means readiness never expires.
            if (!IsReady || AdsUnitsData.limitMinutes == 0)
                return false;
            float curTime = Time.time;
            // Example: with limitMinutes 2 and ReadyTime 50, the unit times out once Time.time
            // passes 170.
            return curTime - ReadyTime > AdsUnitsData.limitMinutes * 60;
        }
    }
}

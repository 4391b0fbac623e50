/*
 * Abstract base for one ad placement that tracks load and show flags. Subclasses supply LoadAd and
 * ShowAd, and they call LoadSuccess, LoadError and AdClosed from their callbacks. StartLoad and
 * StartShow turn away repeat or late calls before handing off to those abstract methods. A show
 * that cannot start is reported to AdsGroupController as a closed unit.
 */
namespace BrasaNor
{
    public abstract class AdBase
    {
        protected bool IsInLoad;
        protected bool IsReady;
        protected bool IsInShow;
        protected bool IsShowSuccess;
        protected bool IsDestroy;
        /// <summary>
        /// Counts load attempts; it is only written to the log.
        /// </summary>
        protected int _loadTimes;
        protected string LogTag;
        protected string PlacementId;
        protected int UnitId;

        public AdBase(string placementId)
        {
            PlacementId = placementId;
            IsDestroy = false;
            IsInShow = false;
            IsShowSuccess = false;
            IsInLoad = false;
            IsReady = false;
        }

        public virtual void StartLoad()
        {
            // A load is skipped while one is running, after destroy, or when an ad is already
            // ready. IsAdReady is virtual, so a subclass decides what ready means for this guard.
            if (IsInLoad ||IsDestroy || IsAdReady()) return;
            
            _loadTimes++;
            IsShowSuccess = false;
            IsInLoad = true;
            LogTool.Log(LogTag + "StartLoad ad " + UnitId + " " + PlacementId + "  loadTimes " + _loadTimes);

            LoadAd();
        }

        protected abstract void LoadAd();


        public virtual bool StartShow(int unitId)
        {
            // A unit already showing, or a destroyed one, returns false without reporting any
            // close.
            if (IsInShow ||IsDestroy)
                return false;
            UnitId = unitId;
            LogTool.LogDebug(IsDestroy+"  "+IsReady);
            if (IsAdReady())
            {
                LogTool.Log(LogTag + "StartShow ad " + UnitId + " " + PlacementId);
                IsInShow = true;
                IsShowSuccess = false;
                ShowAd();
                return true;
            }

            // The ad is not ready, so the caller's unit is reported closed without success.
            AdsGroupController.Instance.OnUnitClosed(unitId,false);
           
            return false;
        }

        protected abstract void ShowAd();


        public virtual bool IsAdReady()
        {
            return !IsDestroy && IsReady;
        }


        protected virtual void Init()
        {
            IsDestroy = false;
            IsInShow = false;
            IsShowSuccess = false;
            IsInLoad = false;
            IsReady = false;
        }


        protected virtual void LoadSuccess()
        {
            IsReady = true;
            IsInLoad = false;
            IsInShow = false;
            LogTool.Log(GetLogTag() + "ad loaded.");
        }


        protected virtual void LoadError(string error,bool isNoFill)
        {
            IsReady = false;
            IsInLoad = false;
            IsInShow = false;
            LogTool.Log(GetLogTag() + " ad failed to load with error: " + error);
        }


        protected virtual void AdClosed(bool isShowSuccess)
        {
            // Clearing IsReady keeps the base ready check from blocking the next StartLoad.
            // IsInLoad is left as it was.
            IsReady = false;
            IsInShow = false;
            LogTool.Log(GetLogTag() + "closed " + isShowSuccess);
        }


        protected string GetLogTag()
        {
            return LogTag + " " + UnitId + " " + PlacementId + " ";
        }
    }
}

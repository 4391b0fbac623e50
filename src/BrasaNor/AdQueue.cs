/*
 * Holds one ordered list of AdUnits for a queue config and decides which unit to load next and
 * which to show. LoadAd first starts every unit marked prior 1. If nothing suitable is ready, it
 * registers LoadAct with AdGameObject. Each LoadAct call either steps once through the list via
 * _subAct or waits, until a unit is ready, the list runs out or CancelLoad removes it. Stepping is
 * either turn by turn, waiting for the last started unit to stop loading, or timed, moving on
 * after a countdown from subTimeout. ShowAd plays the first ready unit in list order.
 */
using System;
using System.Collections.Generic;

namespace BrasaNor
{
    public class AdQueue
    {
        /// <summary>
        /// Units in the config's order; list index is the priority for both loading and showing.
        /// </summary>
        private List<AdUnit> _adList = new List<AdUnit>();
        public AdsGroupData AdsQueueData;
        public bool IsInPreLoad;

        public Action<bool, AdUnit> ShowCompleteAct;
        private bool _isInTurnLoading;
        private bool _isInLoading;
        private bool _isMustHighAd;
        /// <summary>
        /// Index of the unit _subAct started most recently. With isMustHighAd, GetReady accepts
        /// ready units up to this index.
        /// </summary>
        private int _lastLoadIndex;
        private int _curLoadIndex;
        /// <summary>
        /// Countdown for timed stepping: set to subTimeout * 1000 and lowered by 500 on each
        /// waiting LoadAct call.
        /// </summary>
        private int _loadTime;
        private Func<bool> _subAct;


        public AdQueue(AdsGroupData adsGroupData)
        {
            AdsQueueData = adsGroupData;

            _isInLoading = _isInTurnLoading = IsInPreLoad = false;
            GetAdUnits();
        }

        public void InitLoad()
        {
            if (AdsQueueData.initLoad == 1)
            {
                IsInPreLoad = true;

                LoadAd(true);
            }
        }

        public void ShowAd(Action<bool, AdUnit> action)
        {
            // A queue with type 0 returns without calling the action at all.
            if (AdsQueueData.type == 0) return;
            AdUnit adUnit = GetReady(false);
            LogTool.LogDebug(adUnit);
            if (adUnit != null)
            {
                ShowCompleteAct = action;

                // The unit is stamped with this queue's id before it is shown.
                adUnit.QueueID = AdsQueueData.id;

                adUnit.StartShow();
            }
            else
            {
                action(false, null);
            }
        }

        public AdUnit GetReady(bool isMustHighAd)
        {
            if (AdsQueueData.type == 0) return null;
            AdUnit adUnit = null;
            for (int i = 0; i < _adList.Count; i++)
            {
                AdUnit unit = _adList[i];
                if (unit.IsReady)
                {
                    if (isMustHighAd)
                    {
                        // With isMustHighAd, a ready unit counts only if its index is at most
                        // highestIndex or at most _lastLoadIndex. Example: with highestIndex 1,
                        // _lastLoadIndex 0 and only index 3 ready, the result is null.
                        if (i <= AdsQueueData.highestIndex || _lastLoadIndex >= i)
                        {
                            adUnit = unit;
                            break;
                        }
                    }
                    else
                    {
                        adUnit = unit;
                        break;
                    }
                }
            }

            return adUnit;
        }


        public void LoadAd(bool isMustHighAd, bool isIgnoreTimeOut = false)
        {
            if (AdsQueueData.type == 0) return;
            if (IsReady(isMustHighAd))
            {
                return;
            }

            if (AdsQueueData.subTimeout == 0)
            {
                // A zero subTimeout makes every pass ignore the timeout, so OpenLoad runs it turn
                // by turn.
                isIgnoreTimeOut = true;
            }

            // Units with prior 1 are all started at once, outside the step-by-step pass.
            _adList.ForEach(delegate(AdUnit unit)
            {
                if (unit.AdsUnitsData.prior == 1)
                {
                    unit.StartLoad();
                }
            });

            if (IsReady(isMustHighAd))
            {
                return;
            }

            // A turn-by-turn pass that is still running is cancelled here, so the _isInLoading
            // check below lets a new pass start at index 0. Only a call with isIgnoreTimeOut true
            // and a nonzero subTimeout leaves it running. A timed pass is not cancelled here, so
            // the next check returns.
            if (!isIgnoreTimeOut || AdsQueueData.subTimeout == 0)
            {
                if (_isInTurnLoading)
                {
                    CancelLoad();
                }
            }

            if (_isInLoading) return;

            // Removes the old LoadAct before OpenLoad adds it again and resets the indices.
            CancelLoad();
            _isMustHighAd = isMustHighAd;
            _lastLoadIndex = 0;
            _curLoadIndex = -1;
            _loadTime = 0;
            _isInLoading = true;
            OpenLoad(isIgnoreTimeOut);
        }

        public void CancelLoad()
        {
            LogTool.LogDebug("CancelLoad1 " + AdGameObject.Instance);
            _isInLoading = false;
            _isInTurnLoading = false;
            _lastLoadIndex = 0;
            _curLoadIndex = -1;
            // Unregisters the per-call action; the indices are reset so the next pass starts from
            // the first unit.
            AdGameObject.Instance.RemoveAction(LoadAct);
        }

        public bool IsReady(bool isMustHighAd)
        {
            if (AdsQueueData.type == 0) return false;
            return GetReady(isMustHighAd) != null;
        }


        private void OpenLoad(bool isIgnoreTimeOut)
        {
            int unitCount = _adList.Count;

            // The mode is set here from _lastLoadIndex 0 and checked again after each unit is
            // started.
            _isInTurnLoading = CheckIsInTurnLoad() || isIgnoreTimeOut;
            _subAct = (delegate
            {
                // Returns false once the last unit has been passed, which makes LoadAct cancel the
                // pass.
                if (_curLoadIndex >= unitCount - 1)
                {
                    return false;
                }

                AdUnit adUnit = _adList[_curLoadIndex + 1];
                // During preload, AdMob units with price 5 are reported as a load error instead of
                // being requested.
                if (adUnit.AdsUnitsData.price == 5 && adUnit.AdsUnitsData.platform == (int)AdsPlatform.AdMob && IsInPreLoad)
                {
                    AdsGroupController.Instance.OnPlacementLoadError(adUnit.AdsUnitsData.placementID,false);
                    // The unit is passed over; the next tick moves on to the one after it.
                    _curLoadIndex++;
                    return true;
                }

                _curLoadIndex++;

                _lastLoadIndex = _curLoadIndex;
                adUnit.StartLoad();

                _isInTurnLoading = CheckIsInTurnLoad() || isIgnoreTimeOut;
                return true;
            });
            AdGameObject.Instance.AddAction(LoadAct);
        }


        private void LoadAct()
        {
            // The pass stops as soon as a suitable unit is ready or the pass has been cancelled.
            if (IsReady(_isMustHighAd) || !_isInLoading)
            {
                CancelLoad();
                return;
            }

            // Before the first step _lastLoadIndex is 0, so the first unit's IsInLoad (which a
            // prior 1 start may have set) decides whether stepping may begin. An empty list always
            // may.
            bool canLoadSub = _adList.Count == 0 || !_adList[_lastLoadIndex].IsInLoad;
            // Turn mode steps only after the last started unit has stopped loading, whether it is
            // ready or has failed.
            if (_isInTurnLoading)
            {
                if (canLoadSub)
                {
                    if (!_subAct())
                    {
                        CancelLoad();
                        return;
                    }
                }
            }
            else
            {
                // Timed mode counts down while the last unit is still loading. With subTimeout 3
                // the value goes 3000, 2500 … 500 over five calls, and the sixth call steps on. A
                // unit that finishes early lets the next call step at once. The first call steps
                // immediately because _loadTime starts at 0.
                if (_loadTime > 500 && !canLoadSub)
                {
                    _loadTime -= 500;
                }
                else
                {
                    _loadTime = AdsQueueData.subTimeout * 1000;
                    if (!_subAct())
                    {
                        CancelLoad();
                        return;
                    }
                }
            }
        }

        public bool IsAllInNoFillWait()
        {
            // An empty queue counts as all waiting. Each check may also clear an expired no-fill
            // state through the unit.
            foreach (AdUnit unit in _adList)
            {
                if (!unit.IsInNoFillWithRefreshNoFillState())
                {
                    return false;
                }
            }

            return true;
        }


        private int GetAdIndex(int unitId)
        {
            for (int i = 0; i < _adList.Count; i++)
            {
                AdUnit unit = _adList[i];
                if (unit.AdsUnitsData.id == unitId)
                {
                    return i;
                }
            }


            // Returns 100 when no unit has this id.
            return 100;
        }


       

        private void GetAdUnits()
        {
            // Units come from this list of ids; an id for which GetAdUnitById returns null is left
            // out.
            AdsQueueData.order.ForEach(delegate(int unitId)
            {
                AdUnit adUnit = AdsGroupController.Instance.GetAdUnitById(unitId);
                if (adUnit != null)
                {
                    _adList.Add(adUnit);
                }
            });
        }

        private bool CheckIsInTurnLoad()
        {
            // loadMethod 2 switches to turn mode once the last started index is greater than
            // loadMethodPrice. Example: with loadMethodPrice 2, waits after starting indices 0 to
            // 2 are timed, and from index 3 on they are turn by turn. loadMethod 1 is always turn
            // by turn; any other value is always timed.
            if (AdsQueueData.loadMethod == 2)
            {
                return _lastLoadIndex > AdsQueueData.loadMethodPrice;
            }

            return AdsQueueData.loadMethod == 1;
        }
    }
}

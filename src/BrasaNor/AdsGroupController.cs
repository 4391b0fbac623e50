/*
 * Loads the ad configuration (scenes, queues and units) from bundled resource tables or from a
 * server response, and builds lookup dictionaries from whichever source is chosen. Init hands
 * platform setup to PlatformController. GetAdDataFromSever posts the request, and
 * DeSerializeSeverData turns the reply into the *Sever tables before InitTable builds everything
 * once. Game code resolves a scene id to its queue to load, show, check or wait for ads. Platform
 * callbacks (ready, load error, closed) update every AdUnit that shares a placement id, and a
 * close also fires the queue's completion callback, counts video views and may reload the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrasaNor
{
public class AdsGroupController
{
    private readonly AdsSceneInfo _adsSceneInfo;
    private readonly AdsGroupInfo _adsGroupInfo;
    private readonly AdsUnitsInfo _adsUnitsInfo;
    /// <summary>
    /// These three tables start empty and are filled only by DeSerializeSeverData. The Init*
    /// methods read them instead of the resource tables when _isFromSever is true.
    /// </summary>
    private readonly AdsSceneInfo _adsSceneInfoSever = ScriptableObject.CreateInstance<AdsSceneInfo>();
    private readonly AdsGroupInfo _adsGroupInfoSever = ScriptableObject.CreateInstance<AdsGroupInfo>();
    private readonly AdsUnitsInfo _adsUnitsInfoSever = ScriptableObject.CreateInstance<AdsUnitsInfo>();
    private readonly AdsSettingData _adsSetting;

    /// <summary>
    /// Chooses which table set InitAdsUnits, InitAdsScene and InitAdQueue read. It is assigned just
    /// before each InitTable call.
    /// </summary>
    private bool _isFromSever = false;
    /// <summary>
    /// Set once by InitTable. After that, further InitTable calls, Init calls and server replies
    /// all return early.
    /// </summary>
    private bool _isInit = false;
    /// <summary>
    /// Persisted count of successful video shows. The constructor loads it and AddVideoTimes writes
    /// it back after every increment.
    /// </summary>
    private int VideoTimes;
    /// <summary>
    /// Number of server posts sent so far. Once it reaches 2, the next GetAdDataFromSever call
    /// falls back to local tables instead of posting.
    /// </summary>
    private int _requestTimes;
    /// <summary>
    /// Static handle set by Init. The Facebook unit constructors register their SDK ads with it, so
    /// Init must run before any unit is created.
    /// </summary>
    public static GameObject AdObject;

    #region 单例

    private static AdsGroupController _instance;

    /// <summary>
    /// Created on first access, and that first access runs the constructor's resource loads.
    /// </summary>
    public static AdsGroupController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdsGroupController();
            }
            return _instance;
        }
    }

    public AdsGroupController()
    {
        // AdsSetting
        var info = Resources.Load<AdsSettingInfo>("ScripTableObject/AdsSettingInfo");
        _adsUnitsInfo = Resources.Load<AdsUnitsInfo>("ScripTableObject/AdsUnitsInfo");
        _adsSceneInfo = Resources.Load<AdsSceneInfo>("ScripTableObject/AdsSceneInfo");
        _adsGroupInfo = Resources.Load<AdsGroupInfo>("ScripTableObject/AdsGroupInfo");
        _adsSetting = info.Data[0];
        // The saved string defaults to "0" and is read with Int32.Parse, which throws on
        // non-numeric text.
        VideoTimes = Int32.Parse(SaveData.GetSecretString("VideoTimes", "0"));
    }

    #endregion

    #region 公共方法

    public bool NoPage
    {
        get; set;
    }

    /// <summary>
    /// 是否初始化成功
    /// </summary>
    /// <returns></returns>
    public bool IsInitComplete()
    {
        return _isInit;
    }

    /// <summary>
    /// 初始化 在脚本得InitBeforeScenesLoad中调用
    /// </summary>
    /// <param name="gameObject"></param>
    public void Init(GameObject gameObject)
    {
        // Once tables are built, Init does nothing. Before that it can run again and replace
        // AdObject.
        if (_isInit)
        {
            return;
        }
        NoPage = false;
        AdObject = gameObject;
        // Only platform setup happens here. The ad tables are built later, through
        // GetAdDataFromSever or LocalDataInit.
        PlatformController.Instance.Init();
    }

    /// <summary>
    /// 从后台请求数据
    /// </summary>
    /// <param name="str"></param>
    public void GetAdDataFromSever(string str = "")
    {
        // The first two calls each post the same request and pass this method itself as one of the
        // callbacks, so if that callback fires every time, the sequence is: call 1 posts (count
        // 1), call 2 posts (count 2), call 3 logs and falls back to local tables.
        if (_requestTimes == 0)
        {
            HttpTool.Instance.Post(_adsSetting.mainServer, "advertisA", "gameId=" + _adsSetting.appID + "&table=5", GetAdDataFromSever, DeSerializeSeverData);
            _requestTimes++;
        }
        else if (_requestTimes == 1)
        {
            HttpTool.Instance.Post(_adsSetting.mainServer, "advertisA", "gameId=" + _adsSetting.appID + "&table=5", GetAdDataFromSever, DeSerializeSeverData);
            _requestTimes++;
        }
        else
        {
            LogTool.Log("GetAdDataFromSever error");
            _isFromSever = false;
            // InitTable returns at once if tables were already built, so a late fallback changes
            // nothing.
            InitTable();
        }
    }

    /// <summary>
    /// 解析数据数据
    /// </summary>
    /// <param name="data"></param>
    public void DeSerializeSeverData(string data)
    {
        var jsonData = JSON.Parse(data);
        // A reply that arrives after the tables are built is ignored.
        if (_isInit)
        {
            return;
        }
        // "version" must contain at least two comma-separated integers. Server data is used only
        // when the second value is less than or equal to the local version and the local version
        // is less than the first. With "5,2": local 3 gives 3>=5 false and 3<2 false, so server
        // data is used; local 5 falls back to local tables.
        var version = ((string)jsonData["version"]).Split(',');
        if (_adsSetting.version >= int.Parse(version[0]) || _adsSetting.version < int.Parse(version[1]))
        {
            LogTool.Log("versionLower");
            _isFromSever = false;
            InitTable();
            return;
        }
        LogTool.Log("GetAdDataFromSever success ");
        _isFromSever = true;
        // Each non-empty scene entry is a comma string whose first field becomes the scene id and
        // whose second field becomes the queue id.
        var sceneJson = (JSONObject)jsonData["one"];
        var scenekeys = sceneJson.Keys();
        scenekeys.ForEach(delegate(string key)
        {
            var sceneData = (string) sceneJson[key];
            if (!string.IsNullOrEmpty(sceneData))
            {
                var temp = new JSONObject();
                var stringList = sceneData.Split(',');
                temp.Add("id", stringList[0]);
                temp.Add("queueID", stringList[1]);
                temp.Add("note", stringList[1]);
                _adsSceneInfoSever.Data.Add(new AdsSceneData(temp));
            }
        });
        // A unit entry is text up to its first '{', then a JSON body. With key 7 and value
        // x"Ad"-style text "xAd{\"type\":1}", the first character is dropped to give the name
        // "Ad", and the rest after '{' is appended, producing {"id":7,"name":"Ad","type":1}.
        var unitJson = (JSONObject)jsonData["thr"];
        var unitkeys = unitJson.Keys();
        unitkeys.ForEach(delegate(string key)
        {
            var unitData = (string) unitJson[key];
            if (!string.IsNullOrEmpty(unitData))
            {
                var stringList = unitData.Split('{');
                var nodeString = "{\"id\":" + key + ",\"name\":\"" + stringList[0].Substring(1) + "\"," +
                                 stringList[1];
                var temp = (JSONObject)JSON.Parse(nodeString);
                _adsUnitsInfoSever.Data.Add(new AdsUnitsData(temp));
            }
        });
        // Each non-null group becomes one AdsGroupData, built from its own "keydata" JSON plus the
        // id, type and order fields added below.
        var groupJson = (JSONObject)jsonData["four"];
        var groupkeys = groupJson.Keys();
        groupkeys.ForEach(delegate(string key)
        {
            var groupData = (JSONObject) groupJson[key];
            if (!groupData.IsNull)
            {
                var order = string.Empty;
                var idData = (string) groupData["idData"];
                var idSplitData = idData.Split(',');
                // Empty entries are skipped, and a '|' follows every entry that is not last. For
                // example, "3,5,,8" gives "3|", then "3|5|", skips the empty entry, and ends as
                // "3|5|8".
                for (int i = 0, length = idSplitData.Length; i < length; i++)
                {
                    if (!string.IsNullOrEmpty(idSplitData[i]))
                    {
                        if (i != length - 1)
                        {
                            order = order + idSplitData[i] + '|';
                        }
                        else
                        {
                            order += idSplitData[i];
                        }
                    }
                }
                var idName = (string) groupData["idName"];
                // The group id is the first comma field of idName, and "state" is stored as the
                // group's "type".
                var id = idName.Split(',')[0];
                var state = (int)groupData["state"];
                var keyData= (JSONObject) JSON.Parse((string) groupData["keydata"]);
                keyData.Add("id", id);
                keyData.Add("type", state);
                keyData.Add("order", order);
                _adsGroupInfoSever.Data.Add(new AdsGroupData(keyData));
            }
        });
        // InitTable runs only after all three server tables are filled, so the builders see
        // complete data.
        InitTable();
    }
    #endregion

    #region 方法
    /// <summary>
    /// 本地数刷新
    /// </summary>
    public void LocalDataInit()
    {
        // Forces the local tables. This has no effect once tables are already built.
        _isFromSever = false;
        InitTable();
    }

    private void InitTable()
    {
        if (_isInit)
        {
            return;
        }
        // The flag is set before building, so any InitTable reached during the build returns
        // early.
        _isInit = true;
        InitAdsUnits();
        InitAdsScene();
        InitAdQueue();
        // Preloading runs last, so every queue already exists when InitLoad is called.
        CheckForInitLoad();
    }

    /// <summary>
    /// Keyed by unit id. When ids are duplicated, the first row wins and later rows are skipped.
    /// </summary>
    private readonly Dictionary<int, AdUnit> _unitsDictionary = new Dictionary<int, AdUnit>();
    private void InitAdsUnits()
    {
        var table = _isFromSever ? _adsUnitsInfoSever : _adsUnitsInfo;
        table.Data.ForEach(delegate(AdsUnitsData value)
        {
            if (!_unitsDictionary.ContainsKey(value.id))
            {
                _unitsDictionary.Add(value.id, new AdUnit(value));
            }
        });
    }
    /// <summary>
    /// 根据ID获取广告单元
    /// </summary>
    /// <param name="unitId">广告单元Id</param>
    /// <returns></returns>
    public AdUnit GetAdUnitById(int unitId)
    {
        AdUnit adUnit;
        // An unknown id leaves adUnit null, which is logged and then returned to the caller.
        _unitsDictionary.TryGetValue(unitId, out adUnit);
        if (adUnit == null)
        {
            LogTool.Error("Can not find ad " + unitId);
        }
        return adUnit;
    }
    /// <summary>
    /// 根据ID获取同一个请求下的广告单元
    /// </summary>
    /// <param name="placementId">请求Id</param>
    /// <returns></returns>
    public List<AdUnit> GetAdListByPlacementId(string placementId)
    {
        var needList = new List<AdUnit>();
        // Linear scan over all units. Several units can share one placement id, and the platform
        // callbacks update all of them together.
        foreach (var data in _unitsDictionary)
        {
            if (data.Value.AdsUnitsData.placementID == placementId)
            {
                needList.Add(data.Value);
            }
        }
        return needList;
    }

    /// <summary>
    /// Maps each scene id to an AdScene holding its queue id. When ids are duplicated, the first
    /// row wins.
    /// </summary>
    private readonly Dictionary<string, AdScene> _adSceneDictionary = new Dictionary<string, AdScene>();
    private void InitAdsScene()
    {
        var table = _isFromSever ? _adsSceneInfoSever : _adsSceneInfo;
        table.Data.ForEach(delegate(AdsSceneData value)
        {
            if (!_adSceneDictionary.ContainsKey(value.id))
            {
                _adSceneDictionary.Add(value.id, new AdScene(value.id, value.queueID));
            }
        });
    }

    /// <summary>
    /// 根据场景Id获取场景
    /// </summary>
    /// <param name="sceneId">场景Id</param>
    /// <returns></returns>
    public AdScene GetScene(string sceneId)
    {
        AdScene scene;
        _adSceneDictionary.TryGetValue(sceneId, out scene);
        if (scene == null)
        {
            LogTool.Error("Can not find AdScene " + sceneId);
        }
        return scene;
    }

    
    /// <summary>
    /// Keyed by group id. AdQueue objects are built from the group rows, and duplicate ids keep the
    /// first.
    /// </summary>
    private readonly Dictionary<int, AdQueue> _adQueuesDictionary = new Dictionary<int, AdQueue>();
    private void InitAdQueue()
    {
        var table = _isFromSever ? _adsGroupInfoSever : _adsGroupInfo;
        table.Data.ForEach(delegate(AdsGroupData value)
        {
            if (!_adQueuesDictionary.ContainsKey(value.id))
            {
                _adQueuesDictionary.Add(value.id, new AdQueue(value));
            }
        });
    }
    /// <summary>
    /// 根据队列Id获取队列
    /// </summary>
    /// <param name="queueId">队列Id</param>
    /// <returns></returns>
    public AdQueue GetAdQueue(int queueId)
    {
        AdQueue adQueue;
        _adQueuesDictionary.TryGetValue(queueId, out adQueue);
        if (adQueue == null)
        {
            LogTool.Error("Can not find adQueue " + queueId);
        }
        return adQueue;
    }

    //检查初始化预加载
    public void CheckForInitLoad()
    {
        // Asks every queue to start its initial preload. It is public, so it can be triggered
        // again after init.
        foreach (var data in _adQueuesDictionary)
        {
            data.Value.InitLoad();
        }
    }

    /// <summary>
    /// 加载广告
    /// </summary>
    /// <param name="sceneId">场景ID</param>
    /// <param name="isMustHighAd"></param>
    /// <param name="isIgnoreTimeOut"></param>
    public void LoadAds(string sceneId, bool isMustHighAd, bool isIgnoreTimeOut = false)
    {
        AdScene scene;
        // Unlike GetScene and GetAdQueue, these lookups log nothing when the scene or queue is
        // missing; the call simply does nothing.
        _adSceneDictionary.TryGetValue(sceneId, out scene);
        if (scene != null)
        {
            AdQueue adQueue;
            _adQueuesDictionary.TryGetValue(scene.QueueId, out adQueue);
            if (adQueue != null)
            {
                // Marks this as a direct game request rather than the close-triggered preload that
                // OnUnitClosed starts.
                adQueue.IsInPreLoad = false;
                adQueue.LoadAd(isMustHighAd, isIgnoreTimeOut);
            }                
        }
    }

    /// <summary>
    /// 根据场景ID展示广告
    /// </summary>
    /// <param name="sceneId">场景ID</param>
    /// <param name="completeAct"></param>
    public void ShowAds(string sceneId, Action<bool,AdUnit> completeAct = null)
    {
        var scene = GetScene(sceneId);
        if (scene != null)
        {
            var adQueue = GetAdQueue(scene.QueueId);
            if (adQueue != null)
            {
                TrackEvent.Event(sceneId, "Show");
                // completeAct reaches the caller through queue.ShowCompleteAct, which OnUnitClosed
                // invokes once and then clears.
                adQueue.ShowAd(completeAct);
            }
        }
    }

    /// <summary>
    /// 场景下的广告是否准备完毕
    /// </summary>
    /// <param name="sceneId"></param>
    /// <param name="isMustHighAd"></param>
    /// <returns></returns>
    public bool IsAdsReady(string sceneId, bool isMustHighAd)
    {
        var scene = GetScene(sceneId);
        if (scene != null)
        {
            var adQueue = GetAdQueue(scene.QueueId);
            if (adQueue != null)
            {
                return adQueue.IsReady(isMustHighAd);
            }
        }
        // Returns false when either the scene or its queue is missing.
        return false;
    }

    /// <summary>
    /// The single poller currently registered with AdGameObject. A new wait replaces it.
    /// </summary>
    private Action WaitAdsAct;

    /// <summary>
    /// 等待广告准备完毕(需要在游戏里面用计时器每秒检查)
    /// </summary>
    /// <param name="sceneId">场景Id</param>
    /// <param name="readyAct">准备好</param>
    /// <param name="notReadyAct">没有准备好</param>
    /// <param name="waitTime">等待时间</param>
    /// <param name="outTimeAct">超时方法</param>
    /// <param name="isMustHighAd">是否需要点击率高的广告</param>
    public void WaitAdsReady(string sceneId, Action readyAct, Action notReadyAct, int waitTime, Action outTimeAct = null, bool isMustHighAd = true)
    {
        // Removes any earlier poller first, so only one wait is active at a time.
        CancelWaitAds();
        TrackEvent.Event(sceneId, "Ask");
        var scene = GetScene(sceneId);
        if (scene != null)
        {
            var adQueue = GetAdQueue(scene.QueueId);
            if (adQueue != null)
            {
                // Captured by the closure below. It counts calls of WaitAdsAct that ended without
                // readiness or timeout.
                int times = 0;
                if (adQueue.IsReady(isMustHighAd))
                {
                    // When the ad is already ready, readyAct runs immediately, no poller is
                    // registered and notReadyAct is never called.
                    readyAct();
                }
                else
                {
                    if (notReadyAct != null)
                    {
                        notReadyAct();
                    }

                    WaitAdsAct = delegate ()
                     {
                         if (adQueue.IsReady(isMustHighAd))
                         {
                             CancelWaitAds();
                             readyAct();
                             adQueue.CancelLoad();
                         }
                         else
                         {
                             // waitTime -1 waits with no limit unless every unit is in no-fill
                             // wait. With waitTime 5, the calls at times 0 to 4 increment the
                             // counter, and the sixth call sees 5 and stops waiting.
                             if ((times >= waitTime && waitTime != -1) || adQueue.IsAllInNoFillWait())
                             {
                                 CancelWaitAds();
                                 // On timeout, any ready ad is accepted, even when a high-click ad
                                 // was required.
                                 if (adQueue.IsReady(false))
                                 {
                                     readyAct();
                                     adQueue.CancelLoad();
                                 }
                                 else if (outTimeAct != null)
                                 {
                                     TrackEvent.Event("AdWaitOutTime60s");
                                     outTimeAct();
                                 }
                             }
                             else
                             {
                                 // Uses the same counter. The hint action runs at most once per
                                 // SetCanCancelWaitTime call because it is cleared after running,
                                 // and -1 disables it.
                                 if (times >= _canCancelTime && _canCancelTime != -1)
                                 {
                                     if (_canCancelAct != null)
                                     {
                                         TrackEvent.Event("AdWaitOutTime30s");
                                         _canCancelAct();
                                         _canCancelAct = null;
                                     }
                                 }
                                 times++;
                             }
                         }
                     };
                    // Polling continues until CancelWaitAds removes this delegate.
                    AdGameObject.Instance.AddAction(WaitAdsAct);
                }
            }
        }
        else
        {
            // Only a missing scene triggers outTimeAct here. If the scene exists but its queue is
            // missing, none of the callbacks runs.
            if (outTimeAct != null)
            {
                outTimeAct();
            }
        }
    }

    private void CancelWaitAds()
    {
        // Removes the current delegate without clearing the field.
        AdGameObject.Instance.RemoveAction(WaitAdsAct);
    }

    /// <summary>
    /// 取消等待广告准备完毕
    /// </summary>
    public void CancelWaitAdsReady()
    {
        TrackEvent.Event("CancelWait");
        CancelWaitAds();
    }

    /// <summary>
    /// -1 means the cancel hint is off. That is the initial state and the state restored by
    /// CancelCanCancelWaitTime.
    /// </summary>
    private int _canCancelTime = -1;
    private Action _canCancelAct;

    /// <summary>
    /// 设置游戏里能取消广告等待的时间和对应的方法
    /// </summary>
    /// <param name="time"></param>
    /// <param name="action"></param>
    public void SetCanCancelWaitTime(int time, Action action)
    {
        _canCancelTime = time;
        _canCancelAct = action;
    }

    /// <summary>
    /// 取消游戏中能取消广告等待时间的方法
    /// </summary>
    public void CancelCanCancelWaitTime()
    {
        _canCancelTime = -1;
        _canCancelAct = null;
    }

    /// <summary>
    /// 根据Id将广告单元从NoFill状态中释放(FB2ID 调用)
    /// </summary>
    /// <param name="placementId"></param>
    public void OnUnitClearNoFillState(string placementId)
    {
        // Clears the no-fill flag and start time on every unit sharing the placement.
        var list = GetAdListByPlacementId(placementId);
        list.ForEach(delegate (AdUnit unit)
        {
            unit.IsInNoFill = false;
            unit.NoFillStartTime = 0;
        });
    }

    /// <summary>
    /// 广告平台加载成功
    /// </summary>
    /// <param name="placementId"></param>
    public void OnPlacementReady(string placementId)
    {
        var list = GetAdListByPlacementId(placementId);
        // All units of the placement get the same ready timestamp.
        var curTime = Time.time;
        list.ForEach(delegate (AdUnit unit)
        {
            LogTool.Log("OnPlacementReady " + unit.AdsUnitsData.id);
            unit.IsReady = true;
            unit.IsInLoad = false;
            unit.ReadyTime = curTime;
        });
    }

    /// <summary>
    /// 广告平台加载失败
    /// </summary>
    /// <param name="placementId"></param>
    /// <param name="isNoFill"></param>
    public void OnPlacementLoadError(string placementId, bool isNoFill)
    {
        var list = GetAdListByPlacementId(placementId);
        LogTool.Log("OnPlacementLoadError "+ placementId +" "+ isNoFill+list);
        var curTime = Time.time;
        list.ForEach(delegate (AdUnit unit)
        {
            // No-fill is recorded only when the unit has a nonzero noFillWait and the error is a
            // no-fill. Every error clears the loading and ready state.
            if (unit.AdsUnitsData.noFillWait != 0)
            {
                if (isNoFill)
                {
                    unit.IsInNoFill = true;
                    unit.NoFillStartTime = curTime;
                }
            }
            unit.IsInLoad = false;
            unit.IsReady = false;
            unit.ReadyTime = 0;
        });
    }

    /// <summary>
    /// 广告平台展示完毕
    /// </summary>
    /// <param name="unitId"></param>
    /// <param name="showSuccess"></param>
    public void OnUnitClosed(int unitId, bool showSuccess)
    {
        // Unknown unit ids are logged by GetAdUnitById, and then nothing else happens.
        var closedUnit = GetAdUnitById(unitId);
        if (closedUnit != null)
        {
            var list = GetAdListByPlacementId(closedUnit.AdsUnitsData.placementID);
            // Resets every unit of the same placement, not just the closed one, and destroys those
            // configured with destroyOnClose 1.
            list.ForEach(delegate(AdUnit unit)
                {
                    unit.IsReady = false;
                    unit.IsInLoad = false;
                    unit.IsInShow = false;
                    unit.IsInNoFill = false;
                    unit.ReadyTime = 0;
                    if (unit.AdsUnitsData.destroyOnClose == 1)
                    {
                        unit.Destroy();
                    }
                });
            // The completion callback and reload belong to the closed unit's queue, which is taken
            // from its QueueID.
            var queue = GetAdQueue(closedUnit.QueueID);
            if (queue != null)
            {
                if (queue.ShowCompleteAct != null)
                {
                    queue.ShowCompleteAct(showSuccess, closedUnit);
                    // Cleared after one call, so a repeated close report does not fire the
                    // caller's callback again.
                    queue.ShowCompleteAct = null;
                }
                if (showSuccess)
                {
                    // Only successful video shows add to VideoTimes.
                    if (closedUnit.AdsUnitsData.type == (int)AdsType.Video)
                    {
                        AddVideoTimes(1);
                        GalmeZaAnalysis.AddVideoWatchTime();
                    }
                    TrackEvent.AdShowTrack((AdsType)closedUnit.AdsUnitsData.type, closedUnit.AdsUnitsData.id);
                    TrackEvent.Event("AdsShowSuccessCountPlatform", GetAdPlatformString((AdsPlatform)closedUnit.AdsUnitsData.platform));
                }
                // When closeLoad is 1, the queue immediately preloads a high-click ad, flagged as
                // preload.
                if (queue.AdsQueueData.closeLoad == 1)
                {
                    queue.IsInPreLoad = true;
                    queue.LoadAd(true, false);
                }
            }
        }
    }

    /// <summary>
    /// 修改广告打开的模式
    /// </summary>
    /// <param name="placementId"></param>
    /// <param name="value"></param>
    public void OnChangeShow(string placementId, bool value)
    {
        var list = GetAdListByPlacementId(placementId);
        list.ForEach(delegate (AdUnit unit)
        {
            unit.IsInShow = value;
        });
    }

    /// <summary>
    /// 修改广告销毁的模式
    /// </summary>
    /// <param name="placementId"></param>
    /// <param name="value"></param>
    public void OnChangeDestroy(string placementId, bool value)
    {
        var list = GetAdListByPlacementId(placementId);
        list.ForEach(delegate (AdUnit unit)
        {
            unit.IsDestroy = value;
        });
    }
    /// <summary>
    /// 点击广告的方法
    /// </summary>
    /// <param name="adsType"></param>
    public void OnAdClick(AdsType adsType)
    {
        // Every click is counted with GalmeZaAnalysis, but only video clicks also send the
        // Video_Click event.
        if(adsType == AdsType.Video)
        {
            TrackEvent.Event("Video_Click");
        }
        //第三方统计得广告展示
        GalmeZaAnalysis.AddVideoClickTime();
    }

    /// <summary>
    /// 广告平台的名字
    /// </summary>
    /// <param name="adsPlatform"></param>
    /// <returns></returns>
    public string GetAdPlatformString(AdsPlatform adsPlatform)
    {
        switch (adsPlatform)
        {
            case AdsPlatform.Facebook:
                return "Facebook";
            case AdsPlatform.AdMob:
                return "Admob";
            case AdsPlatform.Vungle:
                return "Vungle";
            case AdsPlatform.Unity:
                return "Unity";
            case AdsPlatform.Mobvista:
                return "Mobvista";
            case AdsPlatform.IronSource:
                return "IronSource";
            case AdsPlatform.Applovin:
                return "Applovin";
            default:
                // Platforms without a case here map to an empty string.
                return string.Empty;
        }
    }

    public bool IsAdMobTest { get; private set; }
    public string AdMobTestDevice { get; private set; }
    //测试fackbook广告和admob广告（需要设置）
    public void SetTestModel(bool isTest,string adMobTestDevice)
    {
        // Stores the test flag and device for other code to read through the public getters.
        IsAdMobTest = isTest;
        AdMobTestDevice = adMobTestDevice;
    }
    private void AddVideoTimes(int time)
    {
        VideoTimes += time;
        // The count is saved after every increment, so it survives restarts.
        SaveData.SetSecretString("VideoTimes", VideoTimes.ToString());

        // Events fire only at exact counts. Since the only call adds 1, each milestone is hit once
        // as the count passes 3, 6, 8 and 12.
        if (VideoTimes == 3)
        {
            TrackEvent.Event("Video_Look_3");
        }
        else if (VideoTimes == 6)
        {
            TrackEvent.Event("Video_Look_6");
        }
        else if (VideoTimes == 8)
        {
            TrackEvent.Event("Video_Look_8");
        }
        else if (VideoTimes == 12)
        {
            TrackEvent.Event("Video_Look_12");
        }
    }
    #endregion
}
}

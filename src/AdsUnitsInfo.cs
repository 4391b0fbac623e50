/*
 * Holds ad unit rows, each describing one ad: its ids, cost, platform, type, priority and loading
 * flags. A row is filled either from a JSONObject by key or by DeSerialize from thirteen cells in
 * fixed order. ConvertToContentList casts each incoming IDataTemplete to AdsUnitsData and appends
 * it to Data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using BrasaNor;

public class AdsUnitsInfo : ScriptableObject, IDataCollectionTemplete
{
    public List<AdsUnitsData> Data = new List<AdsUnitsData>();
    public Type GetContenType()
    {
        return typeof(AdsUnitsData);
    }

    /// <summary>
    /// Existing rows are kept, so rows build up across calls. A wrong element type throws
    /// InvalidCastException at the cast.
    /// </summary>
    public void ConvertToContentList(List<IDataTemplete> contents)
    {
        for (int i = 0; i < contents.Count; i++)
        {
            Data.Add((AdsUnitsData)contents[i]);
        }
    }
}
[Serializable]
public class AdsUnitsData : IDataTemplete
{
    /// <summary>
    /// 广告单元ID
    /// </summary>
    public int id;
    /// <summary>
    /// 说明
    /// </summary>
    public string note;
    /// <summary>
    /// 广告名称
    /// </summary>
    public string name;
    /// <summary>
    /// 成本
    /// </summary>
    public int price;
    /// <summary>
    /// 所属平台
    /// 平台,0：全部 1:android 2:ios 3:windows
    /// </summary>
    public int platform;
    /// <summary>
    /// 广告类型
    /// 广告类型 .横幅: 1 .插屏: 2 .视频: 3 .enter
    /// </summary>
    public int type;
    /// <summary>
    /// 时间限制
    /// </summary>
    public int limitMinutes;
    /// <summary>
    /// 优先级
    /// 越大越先加载，[1-10]
    /// </summary>
    public int prior;
    /// <summary>
    /// 同一场景下关闭就销毁
    /// 默认0，1销毁，不然持续使用
    /// </summary>
    public int destroyOnClose;
    /// <summary>
    /// 必传，应用ID
    /// </summary>
    public string appID;
    /// <summary>
    /// Placement id
    /// </summary>
    public string placementID;
    /// <summary>
    /// 不作为接口的必要参数
    /// 控制广告下载控制类型的是否自动下载，1下载，0默认不下载
    /// </summary>
    public int isAutoLoad;
    /// <summary>
    /// 控制超时延时时间
    /// </summary>
    public int noFillWait;
    /// <summary>
    /// IsEmpty starts true here, and only DeSerialize sets it false. The JSON constructor leaves it
    /// at the default of false.
    /// </summary>
    public AdsUnitsData()
    {
        IsEmpty = true;
        id = 0;
        note = null;
        name = null;
        price = 0;
        platform = 0;
        type = 0;
        limitMinutes = 0;
        prior = 0;
        destroyOnClose = 0;
        appID = null;
        placementID = null;
        isAutoLoad = 0;
        noFillWait = 0;
    }

    /// <summary>
    /// Reads the same thirteen fields as DeSerialize, each by its own key instead of by position.
    /// </summary>
    public AdsUnitsData(JSONObject jsonObject)
    {
        id = (int)jsonObject["id"];
        note = (string)jsonObject["note"];
        name = (string)jsonObject["name"];
        price = (int)jsonObject["price"];
        platform = (int)jsonObject["platform"];
        type = (int)jsonObject["type"];
        limitMinutes = (int)jsonObject["limitMinutes"];
        prior = (int)jsonObject["prior"];
        destroyOnClose = (int)jsonObject["destroyOnClose"];
        appID = (string)jsonObject["appID"];
        placementID = (string)jsonObject["placementID"];
        isAutoLoad = (int)jsonObject["isAutoLoad"];
        noFillWait = (int)jsonObject["noFillWait"];
    }
    public bool IsEmpty { get; set; }

    public void DeSerialize(object[] content)
    {
        // Cell indexes follow field order, 0 for id through 12 for noFillWait, so content needs at
        // least 13 entries. An empty numeric cell becomes 0, so "" for prior gives 0 and "7" gives
        // 7. Other text throws FormatException from int.Parse.
        id = string.IsNullOrEmpty(content[0].ToString()) ? 0 : int.Parse(content[0].ToString());
        note = content[1].ToString();
        name = content[2].ToString();
        price = string.IsNullOrEmpty(content[3].ToString()) ? 0 : int.Parse(content[3].ToString());
        platform = string.IsNullOrEmpty(content[4].ToString()) ? 0 : int.Parse(content[4].ToString());
        type = string.IsNullOrEmpty(content[5].ToString()) ? 0 : int.Parse(content[5].ToString());
        limitMinutes = string.IsNullOrEmpty(content[6].ToString()) ? 0 : int.Parse(content[6].ToString());
        prior = string.IsNullOrEmpty(content[7].ToString()) ? 0 : int.Parse(content[7].ToString());
        destroyOnClose = string.IsNullOrEmpty(content[8].ToString()) ? 0 : int.Parse(content[8].ToString());
        // appID and placementID, like note and name, keep the raw cell text, so an empty cell
        // stays an empty string.
        appID = content[9].ToString();
        placementID = content[10].ToString();
        isAutoLoad = string.IsNullOrEmpty(content[11].ToString()) ? 0 : int.Parse(content[11].ToString());
        noFillWait = string.IsNullOrEmpty(content[12].ToString()) ? 0 : int.Parse(content[12].ToString());

        // IsEmpty turns false as soon as one cell is non-null. Cells 0 to 12 were already read
        // above, so any array that reaches this loop clears it.
        for (int i = 0; i < content.Length; i++)
        {
            if (content[i] != null)
            {
                IsEmpty = false;
            }
        }
    }
}

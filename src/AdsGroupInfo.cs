/*
 * Stores ad group configuration rows in a ScriptableObject list. Each AdsGroupData row is built
 * either from a JSONObject, reading every field by its own key, or by DeSerialize from an array of
 * raw cells in fixed column order. ConvertToContentList then casts the rows it is handed as
 * IDataTemplete and appends them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using BrasaNor;

public class AdsGroupInfo : ScriptableObject, IDataCollectionTemplete
{
    public List<AdsGroupData> Data = new List<AdsGroupData>();
    public Type GetContenType()
    {
        return typeof(AdsGroupData);
    }

    /// <summary>
    /// Appends without clearing Data first, so a second call adds the same rows again. An item that
    /// is not an AdsGroupData makes the cast throw InvalidCastException.
    /// </summary>
    public void ConvertToContentList(List<IDataTemplete> contents)
    {
        for (int i = 0; i < contents.Count; i++)
        {
            Data.Add((AdsGroupData)contents[i]);
        }
    }
}
[Serializable]
public class AdsGroupData : IDataTemplete
{
    /// <summary>
    /// 广告条ID
    /// </summary>
    public int id;
    /// <summary>
    /// 说明
    /// </summary>
    public string note;
    /// <summary>
    /// 广告组类型
    /// </summary>
    public int type;
    /// <summary>
    /// 广告排序
    /// 0：全部会按顺序加载
    /// 1：按单元ID加载失败后，会顺序向单元丨组加载
    /// </summary>
    public List<int> order;
    /// <summary>
    /// 队列数量
    /// 已无用
    /// </summary>
    public int subQueue;
    /// <summary>
    /// 广告加载超时时间(毫秒级别)
    /// </summary>
    public int subTimeout;
    /// <summary>
    /// 插屏加载方式
    /// </summary>
    public int initLoad;
    /// <summary>
    /// 插屏关闭时加载
    /// </summary>
    public int closeLoad;
    /// <summary>
    /// 激励广告加载方式
    /// </summary>
    public int loadMethod;
    /// <summary>
    /// 激励广告多个素材加载方式
    /// </summary>
    public int loadMethodPrice;
    public int highestIndex;

    /// <summary>
    /// Only this constructor sets IsEmpty to true. DeSerialize turns it false, while the JSON
    /// constructor leaves the auto-property at its default of false.
    /// </summary>
    public AdsGroupData()
    {
        IsEmpty = true;
        id = 0;
        note = null;
        type = 0;
        order = new List<int>();
        subQueue = 0;
        subTimeout = 0;
        initLoad = 0;
        closeLoad = 0;
        loadMethod = 0;
        loadMethodPrice = 0;
        highestIndex = 0;
    }
    public AdsGroupData(JSONObject jsonObject)
    {
        id = (int)jsonObject["id"];
        note = (string)jsonObject["note"];
        type = (int)jsonObject["type"];
        // The order string goes to ConvertUtils.GetIntListByString with '|' as the separator, the
        // same form DeSerialize reads from cell 3.
        order = ConvertUtils.GetIntListByString((string)jsonObject["order"], '|');
        subQueue = (int)jsonObject["subQueue"];
        subTimeout = (int)jsonObject["subTimeout"];
        initLoad = (int)jsonObject["initLoad"];
        closeLoad = (int)jsonObject["closeLoad"];
        loadMethod = (int)jsonObject["loadMethod"];
        loadMethodPrice = (int)jsonObject["loadMethodPrice"];
        highestIndex = (int)jsonObject["highestIndex"];
    }
    public bool IsEmpty { get; set; }

    public void DeSerialize(object[] content)
    {
        // A numeric cell with empty text becomes 0 and any other text goes through int.Parse, so
        // "12" gives 12 and non-numeric text throws FormatException. The array needs at least 11
        // cells, indexes 0 to 10, and a null cell throws on ToString.
        id = string.IsNullOrEmpty(content[0].ToString()) ? 0 : int.Parse(content[0].ToString());
        note = content[1].ToString();
        type = string.IsNullOrEmpty(content[2].ToString()) ? 0 : int.Parse(content[2].ToString());
        order = ConvertUtils.GetIntListByString(content[3].ToString(), '|');
        subQueue = string.IsNullOrEmpty(content[4].ToString()) ? 0 : int.Parse(content[4].ToString());
        subTimeout = string.IsNullOrEmpty(content[5].ToString()) ? 0 : int.Parse(content[5].ToString());
        initLoad = string.IsNullOrEmpty(content[6].ToString()) ? 0 : int.Parse(content[6].ToString());
        closeLoad = string.IsNullOrEmpty(content[7].ToString()) ? 0 : int.Parse(content[7].ToString());
        loadMethod = string.IsNullOrEmpty(content[8].ToString()) ? 0 : int.Parse(content[8].ToString());
        loadMethodPrice = string.IsNullOrEmpty(content[9].ToString()) ? 0 : int.Parse(content[9].ToString());
        highestIndex = string.IsNullOrEmpty(content[10].ToString()) ? 0 : int.Parse(content[10].ToString());

        // Any non-null cell clears IsEmpty. Cells 0 to 10 have already been dereferenced above, so
        // any array that gets this far leaves IsEmpty false.
        for (int i = 0; i < content.Length; i++)
        {
            if (content[i] != null)
            {
                IsEmpty = false;
            }
        }
    }
}

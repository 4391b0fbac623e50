/*
 * Holds ad scene rows, each pairing a string id and note with an int queueID. Rows are filled from
 * a JSONObject or from raw cells by DeSerialize, and ConvertToContentList casts them and appends
 * them to Data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using BrasaNor;

public class AdsSceneInfo : ScriptableObject, IDataCollectionTemplete
{
    public List<AdsSceneData> Data = new List<AdsSceneData>();
    public Type GetContenType()
    {
        return typeof(AdsSceneData);
    }

    public void ConvertToContentList(List<IDataTemplete> contents)
    {
        for (int i = 0; i < contents.Count; i++)
        {
            Data.Add((AdsSceneData)contents[i]);
        }
    }
}
[Serializable]
public class AdsSceneData : IDataTemplete
{
    /// <summary>
    /// 标识ID
    /// </summary>
    public string id;
    /// <summary>
    /// 说明
    /// </summary>
    public string note;
    /// <summary>
    /// 队列ID（组）
    /// </summary>
    public int queueID;
    public AdsSceneData()
    {
        IsEmpty = true;
        id = null;
        note = null;
        queueID = 0;
    }

    /// <summary>
    /// IsEmpty is not assigned here, so it stays false.
    /// </summary>
    public AdsSceneData(JSONObject jsonObject)
    {
        id = (string)jsonObject["id"];
        note = (string)jsonObject["note"];
        queueID = (int)jsonObject["queueID"];
    }

    public bool IsEmpty { get; set; }

    public void DeSerialize(object[] content)
    {
        id = content[0].ToString();
        note = content[1].ToString();
        // id and note keep the cell text as it is, so an empty cell gives "" rather than the null
        // of the default constructor. An empty queueID cell becomes 0.
        queueID = string.IsNullOrEmpty(content[2].ToString()) ? 0 : int.Parse(content[2].ToString());

        for (int i = 0; i < content.Length; i++)
        {
            if (content[i] != null)
            {
                IsEmpty = false;
            }
        }
    }
}

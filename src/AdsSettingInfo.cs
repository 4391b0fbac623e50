/*
 * Holds ad setting rows, each with an id, app and server strings, and three version numbers. Rows
 * come from a JSONObject by key or from eight raw cells by DeSerialize. ConvertToContentList casts
 * them and appends them to Data without clearing it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using BrasaNor;

public class AdsSettingInfo : ScriptableObject, IDataCollectionTemplete
{
    public List<AdsSettingData> Data = new List<AdsSettingData>();
    public Type GetContenType()
    {
        return typeof(AdsSettingData);
    }

    public void ConvertToContentList(List<IDataTemplete> contents)
    {
        for (int i = 0; i < contents.Count; i++)
        {
            Data.Add((AdsSettingData)contents[i]);
        }
    }
}
[Serializable]
public class AdsSettingData : IDataTemplete
{
    public int id;
    public string appID;
    public int versionNeed;
    public int version;
    public int controlVersion;
    public string extraArgs;
    public string mainServer;
    public string secondServer;
    /// <summary>
    /// The default row keeps IsEmpty true and its strings null until DeSerialize fills it.
    /// </summary>
    public AdsSettingData()
    {
        IsEmpty = true;
        id = 0;
        appID = null;
        versionNeed = 0;
        version = 0;
        controlVersion = 0;
        extraArgs = null;
        mainServer = null;
        secondServer = null;
    }

    /// <summary>
    /// Each key is cast directly, and IsEmpty is left at false.
    /// </summary>
    public AdsSettingData(JSONObject jsonObject)
    {
        id = (int)jsonObject["id"];
        appID = (string)jsonObject["appID"];
        versionNeed = (int)jsonObject["versionNeed"];
        version = (int)jsonObject["version"];
        controlVersion = (int)jsonObject["controlVersion"];
        extraArgs = (string)jsonObject["extraArgs"];
        mainServer = (string)jsonObject["mainServer"];
        secondServer = (string)jsonObject["secondServer"];
    }
    public bool IsEmpty { get; set; }

    public void DeSerialize(object[] content)
    {
        // Cells are read by position: 0 id, 1 appID, 2 versionNeed, 3 version, 4 controlVersion, 5
        // extraArgs, 6 mainServer, 7 secondServer. Numeric cells turn empty text into 0 and parse
        // the rest with int.Parse.
        id = string.IsNullOrEmpty(content[0].ToString()) ? 0 : int.Parse(content[0].ToString());
        appID = content[1].ToString();
        versionNeed = string.IsNullOrEmpty(content[2].ToString()) ? 0 : int.Parse(content[2].ToString());
        version = string.IsNullOrEmpty(content[3].ToString()) ? 0 : int.Parse(content[3].ToString());
        controlVersion = string.IsNullOrEmpty(content[4].ToString()) ? 0 : int.Parse(content[4].ToString());
        // String cells are stored as their ToString text, so an empty cell yields an empty string,
        // not null.
        extraArgs = content[5].ToString();
        mainServer = content[6].ToString();
        secondServer = content[7].ToString();

        for (int i = 0; i < content.Length; i++)
        {
            if (content[i] != null)
            {
                IsEmpty = false;
            }
        }
    }
}

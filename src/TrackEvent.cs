/// <summary>
/// Tracking events of the ad layer, written through LogTool.
/// </summary>
public static class TrackEvent
{
    public static void Event(string eventName)
    {
        LogTool.Log("TrackEvent " + eventName);
    }

    public static void Event(string eventName, string value)
    {
        LogTool.Log("TrackEvent " + eventName + " " + value);
    }

    /// <summary>
    /// The event name carries the format's number and the value the unit id, so a request for Video
    /// unit 7 logs "TrackEvent AdRequire_3 7".
    /// </summary>
    public static void AdRequireTrack(AdsType adsType, int unitId)
    {
        Event("AdRequire_" + (int)adsType, unitId.ToString());
    }

    /// <summary>
    /// Same shape as AdRequireTrack, so a show of Page unit 2 logs "TrackEvent AdShow_2 2".
    /// </summary>
    public static void AdShowTrack(AdsType adsType, int unitId)
    {
        Event("AdShow_" + (int)adsType, unitId.ToString());
    }
}

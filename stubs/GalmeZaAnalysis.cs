// Stand-in for the GalmeZaAnalysis third-party analytics SDK: counts and logs video watches and
// ad clicks.
using UnityEngine;

public static class GalmeZaAnalysis
{
    public static int VideoWatchTimes { get; private set; }
    public static int VideoClickTimes { get; private set; }

    public static void AddVideoWatchTime()
    {
        VideoWatchTimes++;
        Debug.Log("GalmeZaAnalysis video watches " + VideoWatchTimes);
    }

    public static void AddVideoClickTime()
    {
        VideoClickTimes++;
        Debug.Log("GalmeZaAnalysis ad clicks " + VideoClickTimes);
    }
}

// The host's and the game's part, which Unity and the game do: makes the GameObject that carries
// AdGameObject, starts the ad layer on the bundled tables (or, with --server, on the config
// server's), then loads, waits for and shows an ad for each scene id given, stepping frames of
// 0.5 s of game time.
using System;
using System.Linq;
using System.Threading;
using BrasaNor;
using UnityEngine;

var gameObject = new GameObject("Ads");
gameObject.AddComponent<AdGameObject>();
var ads = AdsGroupController.Instance;
ads.Init(gameObject);
if (args.Contains("--server"))
{
    ads.GetAdDataFromSever();
    while (!ads.IsInitComplete())
    {
        // The answer comes on the network's own time.
        Thread.Sleep(100);
        PlayerLoop.Step(0.5f);
    }
    // The answer's thread builds the tables just after IsInitComplete turns true: one more frame.
    Thread.Sleep(100);
}
else
{
    ads.LocalDataInit();
}

foreach (var sceneId in args.Where(arg => arg != "--server"))
{
    var done = false;
    ads.LoadAds(sceneId, false);
    ads.WaitAdsReady(sceneId,
        () => ads.ShowAds(sceneId, (success, unit) =>
        {
            Console.WriteLine(sceneId + ": shown, success " + success + ", unit " + (unit == null ? "none" : unit.AdsUnitsData.id.ToString()));
            done = true;
        }),
        null, 20,
        () =>
        {
            Console.WriteLine(sceneId + ": no ad came");
            done = true;
        },
        false);
    while (!done)
    {
        PlayerLoop.Step(0.5f);
    }
}

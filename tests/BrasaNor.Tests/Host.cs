using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AdServerStandIn;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// The ad layer's singletons live for the whole run: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrasaNor.Tests
{
    /// <summary>
    /// The host's and the game's part for the tests: each test starts a fresh ad layer, as a new
    /// run of the game would.
    /// </summary>
    internal static class Host
    {
        public static AdsGroupController Start(bool localData = true)
        {
            if (AdGameObject.Instance != null) AdGameObject.Instance.CancelInvoke("InvokeRepeatingF");
            SetStatic(typeof(AdsGroupController), "_instance", null);
            SetStatic(typeof(HttpTool), "_instance", null);
            SetStatic(typeof(FaceBookAdController), "_instance", new FaceBookAdController());
            SetStatic(typeof(AdMobAdController), "_instance", new AdMobAdController());
            foreach (var field in typeof(AdMobVideoUnit).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, null);
            }
            SetStatic(typeof(RewardBasedVideoAd), "_instance", null);
            AdServer.NoFill.Clear();
            AdServer.Requests.Clear();

            var gameObject = new GameObject("Ads");
            gameObject.AddComponent<AdGameObject>();
            // The first tick falls due at once; after it, each frame is one tick.
            PlayerLoop.Step(0);
            var ads = AdsGroupController.Instance;
            ads.Init(gameObject);
            if (localData) ads.LocalDataInit();
            return ads;
        }

        /// <summary>
        /// Frames of 0.5 s of game time, one AdGameObject tick each.
        /// </summary>
        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                PlayerLoop.Step(0.5f);
            }
        }

        /// <summary>
        /// The placements the ad networks were asked to load, in order.
        /// </summary>
        public static List<string> Requested()
        {
            return AdServer.Requests.ConvertAll(request => request.PlacementId);
        }

        /// <summary>
        /// What the ad layer logs while the action runs.
        /// </summary>
        public static string Log(Action action)
        {
            var log = new StringWriter();
            var standardError = Console.Error;
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(standardError);
            }
            return log.ToString();
        }

        public static object Private(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }
    }
}

using System.Collections.Generic;
using AdServerStandIn;
using Xunit;

namespace BrasaNor.Tests
{
    /// <summary>
    /// The ad flow on the bundled tables: scene level_end runs group 1 (Facebook interstitial unit
    /// 1, then AdMob interstitial unit 2), scene double_reward group 2 (Facebook rewarded video
    /// unit 3, then AdMob rewarded video unit 4; initLoad 1).
    /// </summary>
    public class FlowTests
    {
        [Fact]
        public void BundledTablesBuildUnitsScenesAndQueuesAndInitLoadGroupsPreload()
        {
            var ads = Host.Start();
            Assert.True(ads.IsInitComplete());
            Assert.Equal("admob_page_1", ads.GetAdUnitById(2).AdsUnitsData.placementID);
            Assert.Equal(2, ads.GetScene("double_reward").QueueId);
            Assert.Equal(new List<int> { 3, 4 }, ads.GetAdQueue(2).AdsQueueData.order);

            Host.Frames(1);
            Assert.Equal(new[] { "fb_video_1" }, Host.Requested());
            Assert.True(ads.IsAdsReady("double_reward", false));
            Assert.False(ads.IsAdsReady("level_end", false));
        }

        [Fact]
        public void LoadAdsAsksTheGroupsUnitsOneAtATimeInOrder()
        {
            var ads = Host.Start();
            ads.LoadAds("level_end", false);
            Host.Frames(1);
            // The rewarded group's preload asks in the same tick.
            Assert.Equal(new[] { "fb_video_1", "fb_page_1" }, Host.Requested());

            // Without fill on the first unit, the next tick asks the next one, on AdMob.
            ads = Host.Start();
            AdServer.NoFill.Add("fb_page_1");
            ads.LoadAds("level_end", false);
            Host.Frames(1);
            Assert.Equal(new[] { "fb_video_1", "fb_page_1" }, Host.Requested());
            Host.Frames(1);
            Assert.Equal(new[] { "fb_video_1", "fb_page_1", "admob_page_1" }, Host.Requested());
            Assert.True(ads.IsAdsReady("level_end", false));
        }

        [Fact]
        public void ReadinessCountsUnitsPastHighestIndexOnlyWhenNoHighAdIsAskedFor()
        {
            var ads = Host.Start();
            // Unit 1 is moved to a network without a handler here, so it never answers; unit 2 is
            // asked up front (prior 1).
            ads.GetAdUnitById(1).AdsUnitsData.platform = (int)AdsPlatform.Vungle;
            ads.GetAdUnitById(2).AdsUnitsData.prior = 1;
            ads.LoadAds("level_end", true);
            Assert.Equal(new[] { "admob_page_1" }, Host.Requested());
            Assert.True(PlatformController.Instance.IsReady(AdsPlatform.AdMob, AdsType.Page, "admob_page_1"));
            Assert.False(PlatformController.Instance.IsReady(AdsPlatform.Vungle, AdsType.Page, "fb_page_1"));

            Assert.True(ads.IsAdsReady("level_end", false));
            Assert.False(ads.IsAdsReady("level_end", true));
            ads.GetAdQueue(1).AdsQueueData.highestIndex = 1;
            Assert.True(ads.IsAdsReady("level_end", true));
        }

        [Fact]
        public void WaitAdsReadyCallsReadyOnceAnAdLoadsAndOutTimeForAnUnknownScene()
        {
            var ads = Host.Start();
            var calls = new List<string>();
            ads.LoadAds("level_end", false);
            ads.WaitAdsReady("level_end", () => calls.Add("ready"), () => calls.Add("notReady"), 10, () => calls.Add("outTime"), false);
            Assert.Equal(new[] { "notReady" }, calls);
            Host.Frames(3);
            Assert.Equal(new[] { "notReady", "ready" }, calls);

            ads.WaitAdsReady("nowhere", () => calls.Add("ready"), () => calls.Add("notReady"), 10, () => calls.Add("outTime"), false);
            Assert.Equal(new[] { "notReady", "ready", "outTime" }, calls);
        }

        [Fact]
        public void ShowAdsShowsTheFirstReadyUnitCallsBackOnceAndReloads()
        {
            SaveData.SetSecretString("VideoTimes", "0");
            var ads = Host.Start();
            var watches = GalmeZaAnalysis.VideoWatchTimes;
            Host.Frames(1);
            var results = new List<string>();
            ads.ShowAds("double_reward", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            Assert.Equal(new[] { "True 3" }, results);
            Assert.Equal("1", SaveData.GetSecretString("VideoTimes", null));
            Assert.Equal(watches + 1, GalmeZaAnalysis.VideoWatchTimes);

            // closeLoad 1: the group loads again after the close.
            Assert.False(ads.IsAdsReady("double_reward", false));
            Host.Frames(1);
            Assert.True(ads.IsAdsReady("double_reward", false));

            // An AdMob interstitial, the Facebook one having no fill.
            AdServer.NoFill.Add("fb_page_1");
            ads.LoadAds("level_end", false);
            Host.Frames(2);
            ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            Assert.Equal(new[] { "True 3", "True 2" }, results);
            Assert.Equal(watches + 1, GalmeZaAnalysis.VideoWatchTimes);
        }
    }
}

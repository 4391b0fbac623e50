using System.Collections.Generic;
using System.Linq;
using AdServerStandIn;
using Xunit;

namespace BrasaNor.Tests
{
    /// <summary>
    /// The rules the jobs rest on, on the bundled tables (see FlowTests), changed where a case
    /// needs it. A unit moved to a network without a handler here (Vungle) never answers its load.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Keeps a unit's load pending for the whole test, so the timing rules of its queue can be
        /// watched while it never becomes ready.
        /// </summary>
        private static void NeverAnswers(AdsGroupController ads, int unitId)
        {
            ads.GetAdUnitById(unitId).AdsUnitsData.platform = (int)AdsPlatform.Vungle;
        }

        private static int Asked(string placementId)
        {
            return Host.Requested().Count(placement => placement == placementId);
        }

        [Fact]
        public void NoFillKeepsAUnitOutForNoFillWaitSeconds()
        {
            var ads = Host.Start();
            AdServer.NoFill.Add("fb_page_1");
            ads.LoadAds("level_end", false);
            Host.Frames(1);
            var unit = ads.GetAdUnitById(1);
            Assert.True(unit.IsInNoFill);

            AdServer.NoFill.Clear();
            // After 60 frames, 30 s, the wait has not yet ended, so StartLoad is turned away and
            // the count stays at the first request.
            Host.Frames(60);
            unit.StartLoad();
            Assert.Equal(1, Asked("fb_page_1"));
            // noFillWait is 30: past 30 s the wait ends and the unit is asked again.
            Host.Frames(1);
            unit.StartLoad();
            Assert.Equal(2, Asked("fb_page_1"));
            // The second answer fills, because NoFill was cleared, so the unit leaves the wait and
            // becomes ready.
            Assert.False(unit.IsInNoFill);
            Assert.True(unit.IsReady);
        }

        [Fact]
        public void NoFillWaitZeroNeverEntersTheWait()
        {
            var ads = Host.Start();
            // With noFillWait 0 a no-fill answer starts no wait, so a later StartLoad is not held
            // back.
            ads.GetAdUnitById(1).AdsUnitsData.noFillWait = 0;
            AdServer.NoFill.Add("fb_page_1");
            ads.LoadAds("level_end", false);
            Host.Frames(1);
            Assert.False(ads.GetAdUnitById(1).IsInNoFill);
            ads.GetAdUnitById(1).StartLoad();
            // The first request comes from LoadAds and the second from the direct StartLoad.
            Assert.Equal(2, Asked("fb_page_1"));
        }

        [Fact]
        public void NoPageGroupTypeZeroAndTestModelSwitches()
        {
            var ads = Host.Start();
            // With NoPage set, only the video placement is requested and the interstitial scene
            // never becomes ready, while the rewarded scene does.
            ads.NoPage = true;
            ads.LoadAds("level_end", false);
            Host.Frames(3);
            Assert.Equal(new[] { "fb_video_1" }, Host.Requested());
            Assert.False(ads.IsAdsReady("level_end", false));
            Assert.True(ads.IsAdsReady("double_reward", false));

            ads = Host.Start();
            // A queue type of 0 has the same effect on level_end as NoPage.
            ads.GetAdQueue(1).AdsQueueData.type = 0;
            ads.LoadAds("level_end", false);
            Host.Frames(3);
            Assert.Equal(new[] { "fb_video_1" }, Host.Requested());
            Assert.False(ads.IsAdsReady("level_end", false));

            ads = Host.Start();
            // The device id given here is carried on the requests, and the last request holds it.
            ads.SetTestModel(true, "test-device");
            AdServer.NoFill.Add("fb_page_1");
            ads.LoadAds("level_end", false);
            Host.Frames(2);
            Assert.Equal(new[] { "test-device" }, AdServer.Requests.Last().TestDevices);
        }

        [Fact]
        public void ClicksCountPlatformNamesAndUnknownIds()
        {
            var ads = Host.Start();
            // Taken first because the click counter is static and may already hold counts from
            // other tests.
            var clicks = GalmeZaAnalysis.VideoClickTimes;
            var log = Host.Log(() =>
            {
                ads.OnAdClick(AdsType.Video);
                ads.OnAdClick(AdsType.Page);
            });
            // Both click types raise VideoClickTimes, but only the video click writes a
            // Video_Click line.
            Assert.Equal(clicks + 2, GalmeZaAnalysis.VideoClickTimes);
            Assert.Single(log.Split('\n'), line => line.Contains("Video_Click"));

            // Platforms 1 to 7 have names and 8 gives an empty string.
            Assert.Equal(new[] { "Facebook", "Admob", "Vungle", "Unity", "Mobvista", "IronSource", "Applovin", "" },
                Enumerable.Range(1, 8).Select(platform => ads.GetAdPlatformString((AdsPlatform)platform)));

            log = Host.Log(() =>
            {
                // Unknown ids give null or an empty list, and three of these lookups log a "Can
                // not find" line.
                Assert.Null(ads.GetScene("nowhere"));
                Assert.Null(ads.GetAdQueue(99));
                Assert.Null(ads.GetAdUnitById(99));
                Assert.Empty(ads.GetAdListByPlacementId("nowhere"));
            });
            Assert.Contains("Can not find AdScene nowhere", log);
            Assert.Contains("Can not find adQueue 99", log);
            Assert.Contains("Can not find ad 99", log);
        }

        [Fact]
        public void TurnModeWaitsForTheUnitInLoadAndTimedModeMovesOnAfterSubTimeout()
        {
            // loadMethod 1: always in turn.
            var ads = Host.Start();
            // In turn mode the queue waits on unit 1, which never answers, so unit 2 is still not
            // asked after 10 s.
            NeverAnswers(ads, 1);
            ads.LoadAds("level_end", false);
            Host.Frames(20);
            Assert.Equal(0, Asked("admob_page_1"));

            // loadMethod 0: the next unit after subTimeout (3 s), the first one still loading.
            ads = Host.Start();
            NeverAnswers(ads, 1);
            // Timed mode leaves unit 1 loading. Unit 2 is asked on the tick after the 3 s
            // subTimeout, frame 7, and not at frame 6.
            ads.GetAdQueue(1).AdsQueueData.loadMethod = 0;
            ads.LoadAds("level_end", false);
            Host.Frames(6);
            Assert.Equal(0, Asked("admob_page_1"));
            Host.Frames(1);
            Assert.Equal(1, Asked("admob_page_1"));

            // loadMethod 2: timed up to index loadMethodPrice, in turn past it.
            ads = Host.Start();
            NeverAnswers(ads, 1);
            // With the bundled loadMethodPrice, the first unit's index is within the timed range,
            // so the run matches loadMethod 0.
            ads.GetAdQueue(1).AdsQueueData.loadMethod = 2;
            ads.LoadAds("level_end", false);
            Host.Frames(7);
            Assert.Equal(1, Asked("admob_page_1"));

            ads = Host.Start();
            NeverAnswers(ads, 1);
            ads.GetAdQueue(1).AdsQueueData.loadMethod = 2;
            // Already past index -1 at the first unit.
            ads.GetAdQueue(1).AdsQueueData.loadMethodPrice = -1;
            ads.LoadAds("level_end", false);
            Host.Frames(20);
            // Past the price index from the start, the queue behaves as in turn mode.
            Assert.Equal(0, Asked("admob_page_1"));
        }

        [Fact]
        public void PreloadSkipsPriceFiveAdMobUnits()
        {
            var ads = Host.Start();
            var unit = ads.GetAdUnitById(1).AdsUnitsData;
            // Price 5 on an AdMob unit makes a preload pass skip it, while its placement stays
            // fb_page_1.
            unit.price = 5;
            unit.platform = (int)AdsPlatform.AdMob;
            var queue = ads.GetAdQueue(1);
            queue.IsInPreLoad = true;
            queue.LoadAd(true);
            var log = Host.Log(() => Host.Frames(3));
            Assert.Single(log.Split('\n'), line => line.StartsWith("OnPlacementLoadError fb_page_1"));
            // The pass goes on to the next unit.
            Assert.Equal(0, Asked("fb_page_1"));
            Assert.Equal(1, Asked("admob_page_1"));

            // A scene's own load asks for it, when a high ad is required.
            ads.LoadAds("level_end", true);
            Host.Frames(1);
            Assert.Equal(1, Asked("fb_page_1"));
        }

        [Fact]
        public void AReadyAdExpiresAfterLimitMinutes()
        {
            var ads = Host.Start();
            // Unit 1 now stays usable for 60 s after it becomes ready.
            ads.GetAdUnitById(1).AdsUnitsData.limitMinutes = 1;
            var results = new List<string>();
            ads.LoadAds("level_end", false);
            // Ready on the first tick, shown 59 s later.
            Host.Frames(119);
            // Shown 59 s after it became ready, so the show succeeds.
            ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            // Loaded again on the tick after the close (closeLoad 1), then kept 61 s.
            Host.Frames(123);
            ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            Assert.Equal(new[] { "True 1", "False 1" }, results);
        }

        [Fact]
        public void WaitEndsOnTimeoutOrWhenEveryUnitIsInNoFillAndTheCancelHookFiresOnce()
        {
            var ads = Host.Start();
            var calls = new List<string>();
            NeverAnswers(ads, 1);
            NeverAnswers(ads, 2);
            // The hook is set to fall due after 2 s. Both units never answer, so the ready
            // callback can never fire.
            ads.SetCanCancelWaitTime(2, () => calls.Add("canCancel"));
            ads.LoadAds("level_end", false);
            // The wait is given 4 s. The timeout callback is expected on frame 5 and the hook on
            // frames 3 to 4, once.
            ads.WaitAdsReady("level_end", () => calls.Add("ready"), null, 4, () => calls.Add("outTime"), false);
            // The hook falls due from the third tick on, and fires once.
            Host.Frames(4);
            Assert.Equal(new[] { "canCancel" }, calls);
            Host.Frames(1);
            Assert.Equal(new[] { "canCancel", "outTime" }, calls);

            // With both units in no-fill the wait ends long before its 100 ticks.
            calls.Clear();
            ads = Host.Start();
            // Both placements answer no fill, so every unit is in no-fill after 2 frames. The wait
            // then reports outTime without waiting out its 100.
            AdServer.NoFill.UnionWith(new[] { "fb_page_1", "admob_page_1" });
            ads.LoadAds("level_end", false);
            ads.WaitAdsReady("level_end", () => calls.Add("ready"), null, 100, () => calls.Add("outTime"), false);
            Host.Frames(2);
            Assert.Equal(new[] { "outTime" }, calls);

            // Cancelled wait and cancel hook.
            calls.Clear();
            ads = Host.Start();
            NeverAnswers(ads, 1);
            ads.SetCanCancelWaitTime(1, () => calls.Add("canCancel"));
            // Cancelling the hook before the wait, and the wait itself after 2 frames, leaves
            // neither callback to fire in the 5 frames after.
            ads.CancelCanCancelWaitTime();
            ads.LoadAds("level_end", false);
            ads.WaitAdsReady("level_end", () => calls.Add("ready"), null, 3, () => calls.Add("outTime"), false);
            Host.Frames(2);
            ads.CancelWaitAdsReady();
            Host.Frames(5);
            Assert.Empty(calls);
        }

        [Fact]
        public void ACloseReloadsOnlyWithCloseLoadAndDestroyOnCloseRetiresThePlacement()
        {
            var ads = Host.Start();
            // With closeLoad 0 the close starts no new load, so only the two requests made before
            // the show appear.
            ads.GetAdQueue(1).AdsQueueData.closeLoad = 0;
            var results = new List<string>();
            ads.LoadAds("level_end", false);
            // The load pass ends on the tick after unit 1 is ready.
            Host.Frames(2);
            ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            Host.Frames(3);
            Assert.Equal(new[] { "fb_video_1", "fb_page_1" }, Host.Requested());
            Assert.False(ads.IsAdsReady("level_end", false));

            ads = Host.Start();
            // Unit 1 is retired on its close. The next load pass readies unit 2, and the later
            // show uses unit 2.
            ads.GetAdUnitById(1).AdsUnitsData.destroyOnClose = 1;
            ads.LoadAds("level_end", false);
            Host.Frames(2);
            ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            Assert.True(ads.GetAdUnitById(1).IsDestroy);
            Host.Frames(3);
            ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            Assert.Equal(new[] { "True 1", "True 1", "True 2" }, results);
        }

        [Fact]
        public void APriorUnitThatTheCloseReloadsIsShownAgainOnEachWrapper()
        {
            var results = new List<string>();
            // Each case marks one unit as prior. For unit 2, fb_page_1 gets no fill, so unit 2 is
            // the one that becomes ready.
            foreach (var (scene, unitId) in new[] { ("level_end", 1), ("level_end", 2), ("double_reward", 3) })
            {
                var ads = Host.Start();
                ads.GetAdUnitById(unitId).AdsUnitsData.prior = 1;
                if (unitId == 2) AdServer.NoFill.Add("fb_page_1");
                ads.LoadAds(scene, false);
                Host.Frames(2);
                // Two shows with no frames between them both succeed with the same unit, because
                // the close loads it again at once.
                ads.ShowAds(scene, (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
                // closeLoad 1 has loaded the unit again inside the close.
                ads.ShowAds(scene, (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            }
            Assert.Equal(new[] { "True 1", "True 1", "True 2", "True 2", "True 3", "True 3" }, results);
        }

        [Fact]
        public void RewardedVideosCountThroughSaveDataWithEventsAtMilestones()
        {
            // The rewarded count is kept as a string under SaveData. It starts at 2 so the show
            // makes it 3.
            SaveData.SetSecretString("VideoTimes", "2");
            var ads = Host.Start();
            Host.Frames(1);
            // The video was made ready by the frame after Start, so no LoadAds is needed for
            // double_reward.
            var log = Host.Log(() => ads.ShowAds("double_reward"));
            Assert.Equal("3", SaveData.GetSecretString("VideoTimes", null));
            Assert.Contains("Video_Look_3", log);

            // An interstitial does not count.
            ads.LoadAds("level_end", false);
            Host.Frames(1);
            ads.ShowAds("level_end");
            Assert.Equal("3", SaveData.GetSecretString("VideoTimes", null));
        }

        [Fact]
        public void AShowThatCannotStartReportsOneFailedClose()
        {
            var ads = Host.Start();
            // Both units get no fill, so no unit holds a real ad.
            AdServer.NoFill.UnionWith(new[] { "fb_page_1", "admob_page_1" });
            ads.LoadAds("level_end", false);
            Host.Frames(2);
            var results = new List<string>();
            foreach (var placement in new[] { "fb_page_1", "admob_page_1" })
            {
                // A ready report the network's own ad does not back.
                ads.OnPlacementReady(placement);
                ads.ShowAds("level_end", (success, unit) => results.Add(success + " " + unit.AdsUnitsData.id));
            }
            Assert.Equal(new[] { "False 1", "False 2" }, results);
        }

        [Fact]
        public void TheSharedAdMobVideoTurnsAwayAnotherPlacementWhileBusy()
        {
            var ads = Host.Start();
            var other = ads.GetAdUnitById(3);
            // Unit 3 becomes an AdMob unit with its own placement.
            other.AdsUnitsData.platform = (int)AdsPlatform.AdMob;
            other.AdsUnitsData.placementID = "admob_video_2";
            // Unit 4 loads and holds a ready AdMob video.
            ads.GetAdUnitById(4).StartLoad();
            Assert.True(ads.GetAdUnitById(4).IsReady);

            // While unit 4 is ready, this load is turned away: no request, and the unit is left
            // neither loading nor ready.
            other.StartLoad();
            Assert.Equal(0, Asked("admob_video_2"));
            Assert.False(other.IsInLoad);
            Assert.False(other.IsReady);
        }
    }
}

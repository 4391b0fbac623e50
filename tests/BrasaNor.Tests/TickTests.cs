/*
 * Checks the shared ticker: actions run every half second, and adding or removing one within a
 * single interval settles with removals first. It also checks that delayed actions run once, about
 * 4.9 s after they were queued.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BrasaNor.Tests
{
    public class TickTests
    {
        [Fact]
        public void ActionsRunEveryHalfSecondAndADelayedBatchRunsOnce491SecondsLater()
        {
            Host.Start(false);
            var ticker = AdGameObject.Instance;
            var ticks = 0;
            System.Action count = () => ticks++;
            // A 1 s step runs the action twice, once per half-second interval.
            ticker.AddAction(count);
            PlayerLoop.Step(1.0f);
            Assert.Equal(2, ticks);

            // Removed and added again within one interval: removals go first, so it stays.
            ticker.RemoveAction(count);
            ticker.AddAction(count);
            PlayerLoop.Step(0.5f);
            Assert.Equal(3, ticks);
            ticker.RemoveAction(count);
            PlayerLoop.Step(1.0f);
            Assert.Equal(3, ticks);
            // Added and removed again within one interval: it never runs.
            ticker.AddAction(count);
            ticker.RemoveAction(count);
            PlayerLoop.Step(1.0f);
            Assert.Equal(3, ticks);

            var start = Time.time;
            var ranAt = new List<float>();
            // Two delayed actions are queued together. Neither has run after 4.5 s, and each has
            // run once after the long step, between 4.9 and 4.92 s after start.
            ticker.DelayTimeAction(() => ranAt.Add(Time.time));
            ticker.DelayTimeAction(() => ranAt.Add(Time.time));
            PlayerLoop.Step(4.5f);
            Assert.Empty(ranAt);
            PlayerLoop.Step(200f);
            Assert.Equal(2, ranAt.Count);
            Assert.All(ranAt, time => Assert.InRange(time - start, 4.9f, 4.92f));
        }
    }
}

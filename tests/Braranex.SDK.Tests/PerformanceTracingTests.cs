/*
 * Drives CommonPerformanceTracingService through a subclass whose Persist does nothing. Each call
 * passes an explicit time, so elapsed values are exact. StartActivity records a start per key.
 * StopActivity pairs that start with a stop, returns the resulting info and appends it to Queue, a
 * fixed-size queue that drops its oldest items. The last test checks CommonActivityPerformanceInfo
 * on its own for missing or reversed times.
 */
using System;
using System.Linq;
using Braranex.SDK.Collections.Concurrent;
using Braranex.SDK.Tracing.Performance;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class PerformanceTracingTests
    {
        /// <summary>
        /// Persist is overridden to do nothing, so the tests touch only the in-memory tracking and
        /// the queue.
        /// </summary>
        class TestPerformanceTracingService : CommonPerformanceTracingService
        {
            public override void Persist() { }
        }

        /// <summary>
        /// A fixed start time, offset per call, so results never depend on the clock.
        /// </summary>
        static readonly DateTime Start = new DateTime(2024, 3, 5, 10, 0, 0);

        [Fact]
        public void StartThenStopGivesTheElapsedTimeAndQueuesTheActivity()
        {
            var service = new TestPerformanceTracingService();
            service.StartActivity("load", Start);
            var info = service.StopActivity("load", Start.AddSeconds(2));

            Assert.Equal("load", info.ID);
            Assert.Equal(2, info.ElapsedSeconds);
            Assert.Equal(2000, info.ElapsedMilliseconds);
            Assert.Same(info, service.Queue.Single());
        }

        [Fact]
        public void RestartKeepsOnlyTheLatestStartAndUnknownKeyGivesNull()
        {
            var service = new TestPerformanceTracingService();
            service.StartActivity("load", Start);
            service.StartActivity("load", Start.AddSeconds(1));
            // The second start replaces the first, so a stop at +2 s against a start at +1 s gives
            // 1, not 2.
            Assert.Equal(1, service.StopActivity("load", Start.AddSeconds(2)).ElapsedSeconds);
            Assert.Null(service.StopActivity("other"));
        }

        [Fact]
        public void QueueDropsTheOldestItemsPastItsSize()
        {
            var service = new TestPerformanceTracingService();
            // i runs from 0 to DEFAULT_SIZE inclusive, one more activity than the queue holds. So
            // a0 is dropped and a1 becomes the head.
            for (int i = 0; i <= FixedSizeConcurrentQueue<IActivityPerformanceInfo>.DEFAULT_SIZE; i++)
            {
                service.StartActivity("a" + i, Start);
                service.StopActivity("a" + i, Start);
            }

            Assert.Equal(FixedSizeConcurrentQueue<IActivityPerformanceInfo>.DEFAULT_SIZE, service.Queue.Count);
            Assert.Equal("a1", service.Queue.First().ID);
        }

        [Fact]
        public void ElapsedIsMinusOneWhenUnknownOrNegative()
        {
            // Elapsed seconds and milliseconds are -1 when there is no stop, no start, or a stop
            // before the start. In the last case Elapsed itself is null.
            Assert.Equal(-1, new CommonActivityPerformanceInfo("a", Start).ElapsedSeconds);
            Assert.Equal(-1, new CommonActivityPerformanceInfo("a") { StopTime = Start }.ElapsedMilliseconds);
            Assert.Equal(-1, new CommonActivityPerformanceInfo("a", Start) { StopTime = Start.AddSeconds(-1) }.ElapsedSeconds);
            Assert.Null(new CommonActivityPerformanceInfo("a", Start) { StopTime = Start.AddSeconds(-1) }.Elapsed);
        }
    }
}

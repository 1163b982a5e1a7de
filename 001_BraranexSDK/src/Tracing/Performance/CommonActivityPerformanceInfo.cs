/*
 * Holds one timed activity: an identifier fixed at construction plus optional start and stop times
 * that callers may set at any point. Elapsed derives the duration only when both times are present
 * and stop is not earlier than start; otherwise it yields null, and the seconds and milliseconds
 * views turn that null into -1.
 */
using System;

namespace Braranex.SDK.Tracing.Performance
{
    /// <summary>
    /// 
    /// </summary>
    public class CommonActivityPerformanceInfo : IActivityPerformanceInfo
    {
        // ***************************
        // Members
        // ***************************



        /// <summary>
        /// 
        /// </summary>
        private string _ID;

        /// <summary>
        /// 
        /// </summary>
        private Nullable<DateTime> _StartTime;

        /// <summary>
        /// 
        /// </summary>
        private Nullable<DateTime> _StopTime;


        // ***************************
        // Public Properties
        // ***************************


        /// <summary>
        /// 
        /// </summary>
        public CommonActivityPerformanceInfo(string id)
        {
            this._ID = id;
        }


        /// <summary>
        /// 
        /// </summary>
        public CommonActivityPerformanceInfo(string id, DateTime startTime)
        {
            this._ID = id;
            this._StartTime = startTime;
        }

        /// <summary>
        /// 
        /// </summary>
        public string ID
        {
            get
            {
                return _ID;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public Nullable<DateTime> StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public Nullable<DateTime> StopTime
        {
            get
            {
                return _StopTime;
            }
            set
            {
                _StopTime = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public Nullable<TimeSpan> Elapsed
        {
            get
            {
                // Returns null rather than a negative span when either time is missing or stop
                // precedes start, e.g. start 10:00:05 with stop 10:00:02.
                if ((!StartTime.HasValue) || (!StopTime.HasValue) || (StopTime.Value.CompareTo(StartTime.Value) < 0))
                {
                    return null;
                }
                return StopTime.Value.Subtract(StartTime.Value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public double ElapsedSeconds
        {
            get
            {
                var elapsed = this.Elapsed;
                // -1 cannot collide with a measured value, because Elapsed never yields a negative
                // span; a zero span gives 0.
                if (!elapsed.HasValue) { return -1; }
                return (elapsed.Value).TotalSeconds;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public double ElapsedMilliseconds
        {
            get
            {
                var elapsed = this.Elapsed;
                if (!elapsed.HasValue) { return -1; }
                // Same -1 convention; a start of 12:00:00.000 with a stop of 12:00:01.250 gives
                // 1250.
                return (elapsed.Value).TotalMilliseconds;
            }
        }
    }
}

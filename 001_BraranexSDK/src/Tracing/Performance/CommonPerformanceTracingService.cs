using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Braranex.SDK.Collections.Concurrent;


namespace Braranex.SDK.Tracing.Performance
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class CommonPerformanceTracingService : IPerfomanceTracingService
    {
        // *************************************
        // Members
        // *************************************


        /// <summary>
        /// 
        /// </summary>
        private ConcurrentDictionary<string, IActivityPerformanceInfo> _data;

        /// <summary>
        /// 
        /// </summary>
        private FixedSizeConcurrentQueue<IActivityPerformanceInfo> _queue;


        // *************************************
        // Public Properties
        // *************************************


        /// <summary>
        /// 
        /// </summary>
        public IConcurrentQueue<IActivityPerformanceInfo> Queue
        {
            get
            {
                return _queue;
            }
        }



        // *************************************
        // CONSTRUCTORS
        // *************************************


        /// <summary>
        /// 
        /// </summary>
        public CommonPerformanceTracingService() 
        {
            this._data = new ConcurrentDictionary<string, IActivityPerformanceInfo>();
            this._queue = new FixedSizeConcurrentQueue<IActivityPerformanceInfo>();
        }



        // *************************************
        // Public Methods
        // *************************************


        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        public virtual void StartActivity(string key)
        {
            StartActivity(key, DateTime.Now);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="customStartTime"></param>
        public virtual void StartActivity(string key, DateTime customStartTime)
        {
            // Starting an activity with a key that is already running discards the earlier start
            // time, so only the latest start counts.
            var info = new CommonActivityPerformanceInfo(key, customStartTime);
            if (_data.ContainsKey(key))
            {
                IActivityPerformanceInfo removedInfo;
                _data.TryRemove(key, out removedInfo);
            }
            // The contains-then-remove-then-add sequence is not atomic: if two threads start the
            // same key at once, TryAdd can fail and one start is silently lost.
            _data.TryAdd(key, info);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual IActivityPerformanceInfo StopActivity(string key)
        {
            return StopActivity(key, DateTime.Now);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="customStopTime"></param>
        /// <returns></returns>
        public virtual IActivityPerformanceInfo StopActivity(string key, DateTime customStopTime)
        {
            IActivityPerformanceInfo info;
            // An unknown key leaves info null, so null is returned. The activity leaves the
            // dictionary when it is stopped, so stopping it again returns null.
            if (_data.TryRemove(key, out info))
            {
                info.StopTime = customStopTime;
                _queue.Enqueue(info);
            }
            return info;
        }

        /// <summary>
        /// 
        /// </summary>
        public abstract void Persist();

        /// <summary>
        /// 
        /// </summary>
        public virtual void Dispose()
        {
            // After Dispose the dictionary and queue are null, so any further Start or Stop call
            // throws.
            if (_data != null)
            {
                _data.Clear();
                _data = null;
                _queue = null;
            }
        }
    }
}

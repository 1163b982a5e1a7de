using System;

namespace Braranex.SDK.Tracing.Performance
{

    /// <summary>
    /// 
    /// </summary>
    public class NullPerformanceTracingService : IPerfomanceTracingService
    {

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        public void StartActivity(string key)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="customStartTime"></param>
        public void StartActivity(string key, DateTime customStartTime)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IActivityPerformanceInfo StopActivity(string key)
        {
            // Returns null just as a real service does for an unknown key, so callers must already
            // handle a null result.
            return null;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="customStopTime"></param>
        /// <returns></returns>
        public IActivityPerformanceInfo StopActivity(string key, DateTime customStopTime)
        {
            // Ignores the custom stop time; no activity is ever recorded.
            return null;
        }


        /// <summary>
        /// 
        /// </summary>
        public void Persist()
        {
        }


        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
        }

    }
}

/*
 * Wraps a System.Diagnostics.PerformanceCounter so callers can sample it through
 * IPerformanceCounter and release it through Dispose.
 */
using System;
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

namespace Calvelix.Utilities.Diagnostics
{
    public class PerformanceCounterWrapper : IPerformanceCounter, IDisposable
    {
        private readonly PerformanceCounter _performanceCounter;

        public PerformanceCounterWrapper(PerformanceCounter performanceCounter)
        {
            _performanceCounter = performanceCounter;
        }
        
        /// <summary>
        /// Each call returns the counter's computed value. Counters that need two reads can return
        /// zero on the first call.
        /// </summary>
        public float NextValue()
        {
            return _performanceCounter.NextValue();
        }

        public void Dispose()
        {
            // The null-conditional call means a wrapper built with null disposes nothing.
            _performanceCounter?.Dispose();
        }
    }
}

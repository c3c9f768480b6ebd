/*
 * Builds read-only performance counters for a given category, counter and instance, and hands them
 * back behind IPerformanceCounter.
 */
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

namespace Calvelix.Utilities.Diagnostics
{
    public class PerformanceCounterFactory : IPerformanceCounterFactory
    {
        public IPerformanceCounter CreateReadOnly(string categoryName, string counterName, string processName)
        {
            // The final true opens the counter read-only.
            return new PerformanceCounterWrapper(new PerformanceCounter(categoryName, counterName, processName, true));
        }
    }
}

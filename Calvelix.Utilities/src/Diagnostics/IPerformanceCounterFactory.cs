/*
 * Builds read-only counters from category, counter and process names.
 */
namespace Calvelix.Utilities.Diagnostics;

public interface IPerformanceCounterFactory
{
    IPerformanceCounter CreateReadOnly(string categoryName, string counterName, string processName);
}

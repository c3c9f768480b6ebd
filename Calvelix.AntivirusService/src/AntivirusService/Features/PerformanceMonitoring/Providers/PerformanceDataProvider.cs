/*
 * Reads CPU and working-set usage for a named process through counters from the "Process"
 * performance category. A pair of counters is created for each process name on first use and kept
 * in a concurrent cache for later reads. GetData turns any failure into a failed Result, and
 * Dispose empties the cache and disposes each cached pair.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using FluentResults;
using Calvelix.Utilities.Diagnostics;
using Calvelix.Utilities.Environments;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Providers
{
    public class PerformanceDataProvider : IPerformanceDataProvider, IDisposable
    {
        private readonly IPerformanceCounterFactory _performanceCounterFactory;
        private readonly IEnvironment _environment;
        private readonly ConcurrentDictionary<string, PerformanceCounters> _countersByProcessName = new ConcurrentDictionary<string, PerformanceCounters>();

        public PerformanceDataProvider(IPerformanceCounterFactory performanceCounterFactory, IEnvironment environment)
        {
            _performanceCounterFactory = performanceCounterFactory;
            _environment = environment;
        }

        public void Dispose()
        {
            // The values are copied out before the dictionary is cleared, so the loop disposes
            // counters that can no longer be handed out through the cache.
            PerformanceCounters[] counters = _countersByProcessName.Values.ToArray();
            _countersByProcessName.Clear();

            foreach (PerformanceCounters monitor in counters)
            {
                monitor.CpuCounter.Dispose();
                monitor.RamCounter.Dispose();
            }
        }

        public Result<PerformanceData> GetData(string processName)
        {
            try
            {
                PerformanceCounters counters = GetPerformanceCounters(processName);

                // Process "% Processor Time" is summed over all cores, so dividing by the core
                // count and by 100 gives a fraction of total capacity: a reading of 200 on 4 cores
                // becomes 200 / 4 / 100 = 0.5.
                float cpuUsage = counters.CpuCounter.NextValue() / _environment.GetProcessorCount() / 100f;
                // Working Set is reported in bytes; the cast to long drops the fraction.
                long ramUsageBytes = (long)counters.RamCounter.NextValue();

                return new PerformanceData
                {
                    CpuUsage = cpuUsage,
                    RamUsageBytes = ramUsageBytes
                };
            }
            catch (Exception ex)
            {
                // Only the exception message is kept in the failed Result.
                return Result.Fail(ex.Message);
            }
        }

        private PerformanceCounters GetPerformanceCounters(string processName)
        {
            // Keyed by the exact process name string, so each distinct name gets its own pair of
            // counters.
            return _countersByProcessName.GetOrAdd(processName, CreatePerformanceCounters);
        }

        private PerformanceCounters CreatePerformanceCounters(string processName)
        {
            const string categoryName = "Process";

            return new PerformanceCounters
            {
                CpuCounter = _performanceCounterFactory.CreateReadOnly(categoryName, counterName: "% Processor Time", processName: processName),
                RamCounter = _performanceCounterFactory.CreateReadOnly(categoryName, counterName: "Working Set", processName: processName)
            };
        }

        private record PerformanceCounters
        {
            /// <summary>
            /// The null! initializers only silence nullable warnings; CreatePerformanceCounters
            /// always sets both counters.
            /// </summary>
            public IPerformanceCounter CpuCounter { get; init; } = null!;
            public IPerformanceCounter RamCounter { get; init; } = null!;
        }
    }
}

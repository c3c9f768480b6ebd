using System;
using System.Collections.Concurrent;
using System.Linq;
using FluentResults;
using Calvelix.Utilities.Diagnostics;
using Calvelix.Utilities.Environments;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Providers;

/// <summary>
/// Contract of PerformanceDataProvider, as its callers use it.
/// </summary>
public interface IPerformanceDataProvider
{
    Result<PerformanceData> GetData(string processName);
}

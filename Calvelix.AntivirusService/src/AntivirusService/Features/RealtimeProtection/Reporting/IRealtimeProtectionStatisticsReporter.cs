using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Features.RealtimeProtection.Reporting.Reports;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Reporting;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;

/// <summary>
/// Contract of RealtimeProtectionStatisticsReporter, as its callers use it.
/// </summary>
public interface IRealtimeProtectionStatisticsReporter
{
    Task Initialize();
    /// <summary>
    /// Callers treat a null result as no refresh. GetStatistics results are used without a null
    /// check.
    /// </summary>
    Task<RealtimeProtectionStatisticsReport> GetRefreshedStatistics();
    Task<RealtimeProtectionStatisticsReport> GetStatistics();
}

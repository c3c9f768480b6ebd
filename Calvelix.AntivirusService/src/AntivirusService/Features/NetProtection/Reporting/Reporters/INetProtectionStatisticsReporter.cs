using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Models;
using TelleRen.Persistence.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.Reporting;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.NetProtection.Reporting.Reporters;

/// <summary>
/// Contract of NetProtectionStatisticsReporter, as its callers use it.
/// </summary>
public interface INetProtectionStatisticsReporter
{
    Task Initialize();
    /// <summary>
    /// Both getters return the same report type, so callers read either result the same way.
    /// </summary>
    Task<NetProtectionStatisticsReport> GetRefreshedStatistics();
    Task<NetProtectionStatisticsReport> GetStatistics();
}

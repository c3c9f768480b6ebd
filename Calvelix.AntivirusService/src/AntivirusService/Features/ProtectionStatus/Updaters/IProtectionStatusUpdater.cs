using System.Linq;
using System.Threading.Tasks;
using MediatR;
using NLog;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.NetProtection.Commands;
using Calvelix.AntivirusService.Features.NetProtection.Queries;
using Calvelix.AntivirusService.Features.ProtectionStatus.Events;
using Calvelix.AntivirusService.Features.ProtectionStatus.Options;
using Calvelix.AntivirusService.Features.RealtimeProtection.Commands;
using Calvelix.AntivirusService.Features.RealtimeProtection.Queries;
using Calvelix.AntivirusService.Features.ScheduledScans.Commands;
using TelleRen.Persistence.Contracts.ScheduledScans;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Messaging;
using Calvelix.Utilities.Common.Commands.Results;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Updaters;

/// <summary>
/// Contract of ProtectionStatusUpdater, as its callers use it.
/// </summary>
public interface IProtectionStatusUpdater
{
    /// <summary>
    /// While TurnOnProtections runs, this reports the turning-on state instead of the counted one.
    /// </summary>
    Task<Models.ProtectionStatus> GetProtectionStatus();
    /// <summary>
    /// Completes only after every step and its delays. Protections already on are skipped, and a
    /// partial failure is published as an event rather than thrown.
    /// </summary>
    Task TurnOnProtections();
}

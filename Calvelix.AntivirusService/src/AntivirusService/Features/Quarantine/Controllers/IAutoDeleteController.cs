using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Options;
using Calvelix.AntivirusService.Messaging.Scheduling;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Features.Quarantine.Controllers;

/// <summary>
/// Contract of AutoDeleteController, as its callers use it.
/// </summary>
public interface IAutoDeleteController
{
    Task<AutoDeleteStatus> GetAutoDeleteStatus();
    /// <summary>
    /// Keeps an existing start time. Stop clears it, so a Start after a Stop begins a new retention
    /// period.
    /// </summary>
    Task Start();
    Task Stop();
}

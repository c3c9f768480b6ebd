using System.Threading.Tasks;
using TelleRen.Core.Contracts.Setup;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.Features.Setup.Mappers;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;
using NLog;
using TelleRen.Persistence.Contracts.Common;

namespace Calvelix.AntivirusService.Features.Setup.Managers;

/// <summary>
/// Contract of SetupManager, as its callers use it.
/// </summary>
public interface ISetupManager
{
    /// <summary>
    /// In SetupManager, both methods report their outcome through a SetupFinished event, not
    /// through the returned task.
    /// </summary>
    Task Setup(string installerPath, string licensePath);
    Task Repair(string installerPath, string licensePath);
}

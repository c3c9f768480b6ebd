using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.Messaging;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers;

/// <summary>
/// Contract of ThreatsRestorer, as its callers use it.
/// </summary>
public interface IThreatsRestorer
{
    Task ResolveMarkedThreats();
    /// <summary>
    /// Works on one threat id and a target directory; no outcome is returned to the caller.
    /// </summary>
    Task RestoreThreatToDirectory(int threatId, string directory);
}

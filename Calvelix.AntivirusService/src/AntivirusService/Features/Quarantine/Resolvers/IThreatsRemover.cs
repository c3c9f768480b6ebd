using Calvelix.AntivirusService.Features.Quarantine.Resolvers.ResolveStrategies;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Quarantine;
using Calvelix.Utilities.FileSystem;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers;

/// <summary>
/// Contract of ThreatsRemover, as its callers use it.
/// </summary>
public interface IThreatsRemover
{
    Task ResolveMarkedThreats();
    Task ResolveThreatsFoundEarlierThan(DateTime timeRemoveFoundBefore);
}

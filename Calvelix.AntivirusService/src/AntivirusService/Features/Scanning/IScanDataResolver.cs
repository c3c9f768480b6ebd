using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.Scanning;

/// <summary>
/// Contract of ScanDataResolver, as its callers use it.
/// </summary>
public interface IScanDataResolver
{

}

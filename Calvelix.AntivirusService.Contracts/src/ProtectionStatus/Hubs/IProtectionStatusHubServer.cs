/*
 * Contract to read the protection status and to begin turning all protections on, both
 * asynchronous.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Hubs;

public interface IProtectionStatusHubServer {
    Task<ProtectionStatusResponse> GetProtectionStatus();
    Task StartTurningOnAllProtections();
}

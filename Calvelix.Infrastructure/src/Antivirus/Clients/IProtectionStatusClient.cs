/*
 * Reads the protection status; StartTurningOnAllProtections returns a plain Task with no Result
 * value.
 */
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IProtectionStatusClient
{
    Task<Result<ProtectionStatusResponse>> GetProtectionStatus();
    Task StartTurningOnAllProtections();
}

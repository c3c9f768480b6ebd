/*
 * Carries the dedicated-IP records, in the contract model, that the migration handler inserts one
 * by one.
 */
using MediatR;
using Calvelix.ServiceContracts.DedicatedIp.Models;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record MigrateOldDipDataCommand : IRequest<bool>
{
    public required List<DedicatedIpSensitiveData> OldDipData { get; init; }
}

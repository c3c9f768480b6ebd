/*
 * Request with no parameters, sent through MediatR, whose handler replies with a
 * NetProtectionStatus model from the contracts namespace.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Features.NetProtection.Queries;

public record NetProtectionStatusQuery : IRequest<NetProtectionStatus>;

/*
 * MediatR request without parameters, whose declared response is a QuarantineDetails value.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Queries;

public record AutoDeleteStatusQuery : IRequest<QuarantineDetails>;

/*
 * Parameterless MediatR request; sending it yields a SetupConfig from its registered handler.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Setup.Models;

namespace Calvelix.AntivirusService.Features.Setup.Queries;

public record CurrentAntivirusSetupConfigQuery : IRequest<SetupConfig>;

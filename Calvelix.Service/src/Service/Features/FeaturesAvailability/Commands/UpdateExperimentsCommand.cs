/*
 * Mediator command carrying a batch of experiment updates. The array must be set when the command
 * is created.
 */
using MediatR;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;

namespace Calvelix.Service.Features.FeaturesAvailability.Commands;

public record UpdateExperimentsCommand : IRequest
{
    public required ExperimentUpdateModel[] ExperimentUpdates { get; init; }
}

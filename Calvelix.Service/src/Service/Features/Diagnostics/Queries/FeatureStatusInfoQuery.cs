/*
 * Mediator request with no inputs that asks for the current status of each diagnosed feature.
 */
using MediatR;
using Calvelix.Service.Features.Diagnostics.Models;

namespace Calvelix.Service.Features.Diagnostics.Queries;

public record FeatureStatusInfoQuery : IRequest<FeatureStatus>;

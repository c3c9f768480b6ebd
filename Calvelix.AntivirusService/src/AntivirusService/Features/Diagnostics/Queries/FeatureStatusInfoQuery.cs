/*
 * MediatR request with no parameters whose registered handler answers with a FeatureStatus.
 */
using MediatR;
using Calvelix.AntivirusService.Features.Diagnostics.Models;

namespace Calvelix.AntivirusService.Features.Diagnostics.Queries;

public record FeatureStatusInfoQuery : IRequest<FeatureStatus>;

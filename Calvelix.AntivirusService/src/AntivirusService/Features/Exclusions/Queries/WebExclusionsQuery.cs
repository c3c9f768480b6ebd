/*
 * A MediatR request with no fields, answered with a list of WebExclusion models.
 */
using System.Collections.Generic;
using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries;

public record WebExclusionsQuery : IRequest<List<WebExclusion>>;

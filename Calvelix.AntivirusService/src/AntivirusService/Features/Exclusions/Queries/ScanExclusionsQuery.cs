/*
 * A MediatR request with no fields, answered with a list of ScanExclusion models.
 */
using System.Collections.Generic;
using MediatR;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Queries;

public record ScanExclusionsQuery : IRequest<List<ScanExclusion>>;

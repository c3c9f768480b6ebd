/*
 * Parameterless MediatR request; its registered handler answers with a Scan.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.Scanning.Queries;

public record ActiveScanQuery : IRequest<Scan>;

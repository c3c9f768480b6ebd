/*
 * MediatR command with no fields, sent only for its handler's effect, returning no value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Scanning.Commands;

public record StopScanCommand : IRequest;

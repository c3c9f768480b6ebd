/*
 * MediatR command with no fields whose handler returns no response value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Scanning.Commands;

public record AddEmptyScanCommand : IRequest;

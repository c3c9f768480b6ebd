/*
 * MediatR command carrying a required ScanType and Paths, which stays null unless an initializer
 * sets it.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.Scanning.Commands;

public record StartScanCommand : IRequest
{
    public required ScanType ScanType { get; init; }
    public string[] Paths { get; init; }
}

/*
 * Init-only event record whose three members must all be set when it is created.
 */
namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Events;

public record WebcamAccessRequested
{
    public required string AppName { get; init; }
    public required string AppPath { get; init; }
    public required bool IsAppUnknown { get; init; }
}

namespace Calvelix.AntivirusService.Contracts.Update.Events;

/// <summary>
///     Represents a beginning of update process before main llogic started.
/// </summary>
public record UpdateStarting
{
}

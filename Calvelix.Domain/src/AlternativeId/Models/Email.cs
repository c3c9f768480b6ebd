namespace Calvelix.Domain.AlternativeId.Models;

/// <summary>
/// Represents an email object in the system.
/// </summary>
public record Email
{
    public required string EmailAddress { get; init; }

    public required Guid Id { get; init; }

    public required string ProxyEmail { get; init; }

    public required bool IsActive { get; init; }

    /// <summary>
    /// IsPaused is always its negation.
    /// </summary>
    public required bool IsForwardingEnabled { get; init; }

    /// <summary>
    /// The only settable property; changing it changes record equality and hash code.
    /// </summary>
    public required string Alias { get; set; }

    public required bool IsPrimary { get; init; }

    /// <summary>
    /// is proxy email paused
    /// </summary>
    public bool IsPaused => !IsForwardingEnabled;
}

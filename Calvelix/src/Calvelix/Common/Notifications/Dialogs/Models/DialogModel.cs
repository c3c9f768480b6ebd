/*
 * Immutable record describing a dialog; an object initializer must set MainText and Description,
 * and every other property is optional.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Common.Notifications.Analytics;

namespace Calvelix.Common.Notifications.Dialogs.Models;

public record DialogModel
{
    public DialogIconType Type { get; init; }
    public string? Header { get; init; }
    public required string MainText { get; init; }
    public required string Description { get; init; }
    /// <summary>
    /// If an action tuple is left unset, it defaults to (null, null), so its text and delegate can
    /// be null despite the non-nullable types.
    /// </summary>
    public (string Text, Action Action) PrimaryAction { get; init; }
    public (string Text, Action Action) SecondaryAction { get; init; }
    public (string Text, Action Action) TertiaryAction { get; init; }
    public Action? CloseAction { get; init; }
    public AnalyticsDetails? Analytics { get; init; }
    public object? DialogContext { get; init; }
    public string? DialogId { get; init; }
    public Func<Task>? ActivateAction { get; init; }
}

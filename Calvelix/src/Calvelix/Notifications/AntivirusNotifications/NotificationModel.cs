/*
 * Antivirus notification data: the icon type and both texts must be set on creation. The three
 * labelled actions and the close action are optional; a tuple left unset holds null text and null
 * action.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Notifications.AntivirusNotifications;

public record NotificationModel
{
    public required AntivirusIconType Type { get; init; }
    public required string MainText { get; init; }
    public required string Description { get; init; }
    public (string Text, Action Action) PrimaryAction { get; init; }
    public (string Text, Action Action) SecondaryAction { get; init; }
    public (string Text, Action Action) TertiaryAction  { get; init; }
    public Action CloseAction { get; init; }
}

/*
 * Immutable record with one Text value that must be set at creation.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Common.Notifications.Dialogs.Models;

public record LoaderDialogModel
{
    public required string Text { get; init; }
}

/*
 * Pairs a SetupReason with a title, and record equality compares both values.
 */
using Calvelix.Domain.Antivirus.Setup.Models;

namespace Calvelix.Common.Notifications.Testing.ViewModels;

public record TestSetupReasonModel
{
    public required SetupReason Type { get; init; }

    public required string Title { get; init; }
}

/*
 * Pairs a FailureReason with a title, and both must be set when the object is created.
 */
using Calvelix.Domain.Antivirus;

namespace Calvelix.Common.Notifications.Testing.ViewModels;

public record TestSetupFailureReasonModel
{
    public required FailureReason Type { get; init; }

    public required string Title { get; init; }
}

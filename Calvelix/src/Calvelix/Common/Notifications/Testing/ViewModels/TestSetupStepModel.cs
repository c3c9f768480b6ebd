/*
 * Pairs an AntivirusSetupStep with a title, and neither can change after initialization.
 */
using Calvelix.Domain.Antivirus.Setup;

namespace Calvelix.Common.Notifications.Testing.ViewModels;

public record TestSetupStepModel
{
    public required AntivirusSetupStep Type { get; init; }

    public required string Title { get; init; }
}

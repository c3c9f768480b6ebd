/*
 * Event record with one required flag, IsProtected, which can only be set during initialization.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerDeviceProtectionSettingUpdated  : IEvent
{
    public required bool IsProtected { get; init; }
}

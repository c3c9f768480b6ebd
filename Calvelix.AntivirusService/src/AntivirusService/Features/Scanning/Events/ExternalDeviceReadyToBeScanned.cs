/*
 * Init-only event message with a required device name and device path, both set when the event is
 * created.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public class ExternalDeviceReadyToBeScanned : IEvent
{
    public required string DeviceName { get; init; }
    public required string DevicePath { get; init; }
}

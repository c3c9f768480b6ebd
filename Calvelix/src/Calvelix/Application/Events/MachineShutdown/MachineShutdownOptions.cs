/*
 * Shutdown settings: a required session-end timeout, with SectionName equal to the record's own
 * name.
 */
using System;

namespace Calvelix.Application.Events.MachineShutdown;

public record MachineShutdownOptions
{
    public const string SectionName = nameof(MachineShutdownOptions);

    public required TimeSpan SessionEndTimeout { get; init; }
}

/*
 * Event record carrying a CultureInfo, which must be supplied in the object initializer.
 */
using Calvelix.Messaging;
using System.Globalization;

namespace Calvelix.AntivirusService.Features.Localization.Events;

public record LanguageUpdated : IEvent
{
    public required CultureInfo Culture { get; init; }
}

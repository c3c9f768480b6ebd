/*
 * Field-less IEvent record; every instance is interchangeable, and only its type distinguishes it
 * from the other events.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Settings.Events;

public record RootCertificateRejected : IEvent;

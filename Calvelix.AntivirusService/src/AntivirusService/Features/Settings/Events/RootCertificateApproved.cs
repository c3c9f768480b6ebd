/*
 * Empty IEvent record with no fields, so subscribers can only react to the fact that it was
 * published.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Settings.Events;

public record RootCertificateApproved : IEvent;

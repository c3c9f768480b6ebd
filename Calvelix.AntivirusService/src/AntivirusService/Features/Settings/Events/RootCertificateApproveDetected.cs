/*
 * Data-free IEvent record; with no members, any two instances compare equal, so its type alone
 * carries meaning.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Settings.Events;

public record RootCertificateApproveDetected : IEvent;

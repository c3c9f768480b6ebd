/*
 * Immutable pair of a payment notification type and the time until which it is snoozed.
 */
namespace Calvelix.Domain.Payment;

public class PaymentNotification
{
    public PaymentNotification(PaymentNotificationType type, DateTimeOffset snoozedUntil)
    {
        Type = type;
        SnoozedUntil = snoozedUntil;
    }

    public PaymentNotificationType Type { get; }
    public DateTimeOffset SnoozedUntil { get; }
}

/*
 * Message carrying the type of a newly received payment notification.
 */
using Calvelix.Domain.Payment;

namespace Calvelix.Payment.Messages
{
    public sealed class PaymentNotificationReceived
    {
        public PaymentNotificationReceived(PaymentNotificationType paymentNotificationType)
        {
            PaymentNotificationType = paymentNotificationType;
        }

        public PaymentNotificationType PaymentNotificationType { get; }
    }
}

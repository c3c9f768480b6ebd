/*
 * Message with no data, signalling that payment notifications are turned off.
 */
namespace Calvelix.Payment.Messages
{
    public sealed class PaymentNotificationDisabled
    {
        public PaymentNotificationDisabled()
        {
        }
    }
}

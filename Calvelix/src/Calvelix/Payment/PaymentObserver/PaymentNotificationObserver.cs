/*
 * Tracks the most recent payment notification type from event-aggregator messages. A received
 * notification replaces the stored type, and a disabled message resets it to None. Both handlers
 * complete synchronously.
 */
using Calvelix.Domain.Payment;
using Calvelix.Payment.Messages;
using Caliburn.Micro;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Payment.PaymentObserver
{
    public class PaymentNotificationObserver :
        IPaymentNotificationObserver,
        IHandle<PaymentNotificationReceived>,
        IHandle<PaymentNotificationDisabled>
    {
        /// <summary>
        /// Holds whichever message arrived last; until one arrives it keeps the enum's default
        /// value.
        /// </summary>
        public PaymentNotificationType CurrentPaymentNotificationType { get; private set; }

        public Task HandleAsync(PaymentNotificationDisabled message, CancellationToken cancellationToken)
        {
            CurrentPaymentNotificationType = PaymentNotificationType.None;
            return Task.CompletedTask;
        }

        public Task HandleAsync(PaymentNotificationReceived message, CancellationToken cancellationToken)
        {
            CurrentPaymentNotificationType = message.PaymentNotificationType;

            return Task.CompletedTask;
        }
    }
}

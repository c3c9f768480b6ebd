/*
 * Declares one event that reports a PaymentNotificationType, where None is value 0.
 */
using System;

namespace Calvelix.Domain.Payment
{
    public interface IPaymentMethodStatus
    {
        event EventHandler<PaymentNotificationType> OnPaymentNotificationChecked;
    }
}

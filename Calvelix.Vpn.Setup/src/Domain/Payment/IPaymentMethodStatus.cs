/*
 * Declares one event carrying the PaymentNotificationType that was checked.
 */
using System;

namespace Calvelix.Domain.Payment
{
    public interface IPaymentMethodStatus
    {
        event EventHandler<PaymentNotificationType> OnPaymentNotificationChecked;
    }
}

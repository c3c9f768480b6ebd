using Calvelix.Domain.Payment;

namespace Calvelix.Payment.PaymentObserver;

/// <summary>
///     Observes the current subscription and trial state.
/// </summary>
public interface IPaymentNotificationObserver
{
    /// <summary>
    ///     Gets the current payment notification type.
    /// </summary>
    PaymentNotificationType CurrentPaymentNotificationType { get; }
}

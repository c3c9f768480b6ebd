/*
 * Lists payment notices; None is 0 and therefore the default.
 */
namespace Calvelix.Domain.Payment
{
    public enum PaymentNotificationType
    {
        None,
        TurnOnAutoRenewal,
        UpdatePaymentMethod,
        PaymentMethodExpired,
        PaymentFailed
    }
}

/*
 * Lists payment notification kinds, with None as value 0 and the default.
 */
namespace Calvelix.Domain.Payment
{
    public enum PaymentNotificationType
    {
        None,
        TurnOnAutoRenewal,
        UpdatePaymentMethod,
        PaymentMethodExpired,
        PaymentFailed,
    }
}

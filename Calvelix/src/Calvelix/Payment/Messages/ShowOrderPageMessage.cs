namespace Calvelix.Payment.Messages;

/// <summary>
/// Opens the order page: to renew the current plan, or to buy one.
/// </summary>
public record ShowOrderPageMessage(bool IsRenewalMode);

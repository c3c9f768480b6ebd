namespace Calvelix.AntivirusService.Messaging.Events.Subscription
{
    /// <summary>
    /// Tells a subscription that ran out apart from one that was taken away.
    /// </summary>
    public enum SubscriptionDeactivationReason
    {
        Expired,
        Removed
    }
}

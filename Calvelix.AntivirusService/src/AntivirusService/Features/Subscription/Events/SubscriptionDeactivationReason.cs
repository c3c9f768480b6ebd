namespace Calvelix.AntivirusService.Features.Subscription.Events
{
    /// <summary>
    /// Tells a subscription that ran out apart from one that was taken away or whose account was
    /// deleted.
    /// </summary>
    public enum SubscriptionDeactivationReason
    {
        Expired,
        Removed,
        AccountDeletion
    }
}

/*
 * Subscription states, each tagged with a Description attribute that holds readable text; Unknown
 * is 0 and therefore the default value.
 */
using System.ComponentModel;

namespace Calvelix.Domain.Subscriptions.Enums;

public enum SubscriptionState
{
    [Description("Subscription invalid, state unknown")]
    Unknown,
    [Description("Subscription empty")]
    Empty,
    [Description("Subscription expired")]
    Expired,
    [Description("Subscription active")]
    Active
}

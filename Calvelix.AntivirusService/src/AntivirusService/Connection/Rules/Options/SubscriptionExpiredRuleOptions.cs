/*
 * Immutable options record whose only setting is an init-only collection of Type objects for
 * restricted events.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.AntivirusService.Connection.Rules.Options;

public record SubscriptionExpiredRuleOptions
{
    public IEnumerable<Type> RestrictedEvents { get; init; }
}

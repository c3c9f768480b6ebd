/*
 * Immutable subscription record whose constructor checks the name with Guard.NotEmpty before
 * assigning any field.
 */
using System;
using Calvelix.Utilities;

namespace Calvelix.Domain.Subscriptions
{
    public class Subscription
    {
        public Subscription(Guid id, string name, DateTime expiresAt, bool renewable, bool isExpired, bool upgradable)
        {
            Guard.NotEmpty(name, nameof(name));

            Id = id;
            Name = name;
            ExpiresAt = expiresAt;
            Renewable = renewable;
            IsExpired = isExpired;
            Upgradable = upgradable;
        }

        public Guid Id { get; }
        public string Name { get; }
        public DateTime ExpiresAt { get; }
        public bool Renewable { get; }
        /// <summary>
        /// Stored exactly as given; nothing here compares ExpiresAt with the current time.
        /// </summary>
        public bool IsExpired { get; }
        public bool Upgradable { get; }
    }
}

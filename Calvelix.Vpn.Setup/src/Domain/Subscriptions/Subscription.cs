/*
 * Read-only snapshot of one subscription: every value is fixed in the constructor and exposed
 * unchanged through getters.
 */
using System;
using Calvelix.Utilities;

namespace Calvelix.Domain.Subscriptions
{
    public class Subscription
    {
        private readonly Guid _id;
        private readonly string _name;
        private readonly DateTime _expiresAt;
        private readonly bool _renewable;
        private readonly bool _isExpired;
        private readonly bool _upgradable;

        public Subscription(
            Guid id,
            string name,
            DateTime expiresAt,
            bool renewable,
            bool isExpired,
            bool upgradable)
        {
            // Only the name is validated; the id, date and flags are stored exactly as given.
            Guard.NotEmpty(name, nameof(name));

            _id = id;
            _name = name;
            _expiresAt = expiresAt;
            _renewable = renewable;
            // IsExpired is passed in separately and is not derived from expiresAt, so the two can
            // disagree if a caller supplies them that way.
            _isExpired = isExpired;
            _upgradable = upgradable;
        }

        public Guid Id => _id;

        public string Name => _name;

        public DateTime ExpiresAt => _expiresAt;

        public bool Renewable => _renewable;

        public bool IsExpired => _isExpired;

        public bool Upgradable => _upgradable;
    }
}

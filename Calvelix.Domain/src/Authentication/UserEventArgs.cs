/*
 * Carries a User to event handlers; Guard rejects a null user at construction.
 */
using System;
using Calvelix.Utilities;

namespace Calvelix.Domain.Authentication
{
    public sealed class UserEventArgs : EventArgs
    {
        public UserEventArgs(User user)
        {
            Guard.NotNull(user, nameof(user));
            User = user;
        }

        public User User { get; }
    }
}

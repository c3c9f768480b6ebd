/*
 * Carries a User through an event; the constructor passes it to Guard.NotNull and exposes it
 * read-only.
 */
using System;
using Calvelix.Utilities;

namespace Calvelix.Domain.Authentication
{
	public sealed class UserEventArgs : EventArgs
	{
		private readonly User _user;

		public UserEventArgs(User user)
		{
			Guard.NotNull(user, nameof(user));

			_user = user;
		}

		public User User => _user;
	}
}

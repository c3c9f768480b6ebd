/*
 * Holds a username and password that cannot change after construction; the constructor passes both
 * values to Guard.NotNull before storing them.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Authentication
{
	public sealed class LoginCredentials
	{
		private readonly string _username;
		private readonly string _password;

		public LoginCredentials(string username, string password)
		{
			Guard.NotNull(username, nameof(username));
			Guard.NotNull(password, nameof(password));

			_username = username;
			_password = password;
		}

		public string Username => _username;

		public string Password => _password;
	}
}

/*
 * Describes an account: its identifiers, email, service login and the names of the features
 * granted to it. Three constructors fill the same read-only properties. The first two run
 * Guard.NotEmpty on the id, email and service login fields; the third runs no checks.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities;

namespace Calvelix.Domain.Authentication
{
	public class User
	{
		public User(string id, string email, string serviceUsername, string servicePassword, string externalId, int daysAfterSignup,
			IEnumerable<string>? availableFeatures)
		{
			Guard.NotEmpty(id, nameof(id));
			Guard.NotEmpty(email, nameof(email));
			Guard.NotEmpty(servicePassword, nameof(servicePassword));
			Guard.NotEmpty(serviceUsername, nameof(serviceUsername));

			Email = email;
			ServicePassword = servicePassword;
			ServiceUsername = serviceUsername;
			Id = id;
			ExternalId = externalId;
			DaysAfterSignup = daysAfterSignup;

			// ToArray takes a snapshot, so later changes to the caller's sequence do not show
			// here; a null sequence stays null.
			AvailableFeatures = availableFeatures?.ToArray();
		}

		/// <summary>
		/// Leaves DaysAfterSignup at its default of 0.
		/// </summary>
		public User(string id, string email, string serviceUsername, string servicePassword, string externalId,
			IEnumerable<string>? availableFeatures)
		{
			Guard.NotEmpty(id, nameof(id));
			Guard.NotEmpty(email, nameof(email));
			Guard.NotEmpty(servicePassword, nameof(servicePassword));
			Guard.NotEmpty(serviceUsername, nameof(serviceUsername));

			Email = email;
			ServicePassword = servicePassword;
			ServiceUsername = serviceUsername;
			Id = id;
			ExternalId = externalId;

			AvailableFeatures = availableFeatures?.ToArray();
		}

		/// <summary>
		/// Runs no Guard checks and leaves ExternalId null and DaysAfterSignup 0.
		/// </summary>
		public User(string id, IEnumerable<string> availableFeatures, string email, string serviceUsername, string servicePassword)
		{
			Id = id;
			AvailableFeatures = availableFeatures?.ToArray();
			Email = email;
			ServiceUsername = serviceUsername;
			ServicePassword = servicePassword;
		}

		public string Email { get; }

		public string ServiceUsername { get; }

		public string ServicePassword { get; }

		public string Id { get; }

		public string ExternalId { get; }

		public int DaysAfterSignup { get; }

		public string[] AvailableFeatures { get; }

		/// <summary>
		/// The ?. and == true together make a null feature list count as false; the match is exact
		/// and case-sensitive.
		/// </summary>
		public bool HasDedicatedIpFeature => AvailableFeatures?.Contains("dedicatedIp") == true;
	}
}

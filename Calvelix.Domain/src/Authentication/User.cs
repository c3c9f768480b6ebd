/*
 * Holds one account's identity, service login and feature list as read-only values set once at
 * construction. Both constructors use Guard to reject an empty id, email, service username or
 * service password, then copy the arguments. The shorter constructor leaves DaysAfterSignup at
 * zero. HasDedicatedIpFeature looks for the "dedicated_ip" entry in the stored features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities;

namespace Calvelix.Domain.Authentication
{
    public class User
    {
        public User(string id, string email, string serviceUsername, string servicePassword, string externalId,
            int daysAfterSignup, IEnumerable<string> availableFeatures)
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

        public User(string id, string email, string serviceUsername, string servicePassword, string externalId, IEnumerable<string> availableFeatures)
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

        public string Email { get; }

        public string ServiceUsername { get; }

        public string ServicePassword { get; }

        public string Id { get; }

        public string ExternalId { get; }

        public int DaysAfterSignup { get; }

        public string[] AvailableFeatures { get; }

        /// <summary>
        /// Comparing with true makes a null feature array yield false instead of null.
        /// </summary>
        public bool HasDedicatedIpFeature => AvailableFeatures?.Contains("dedicated_ip") == true;
    }
}

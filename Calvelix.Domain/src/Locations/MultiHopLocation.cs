/*
 * Describes a multi-hop server whose fields are fixed at construction, except DisplayText, which
 * raises change notification through the base class's Set. Construction rejects an empty name,
 * code or connection name and a null IP list. Two instances are equal when connection name, name
 * and code match; Id, IPs and the other fields don't count. The hash uses only ConnectionName,
 * which equal objects share.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Common;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class MultiHopLocation : NotifyingDomainModel
    {
        private string _displayText;

        public MultiHopLocation(Guid id,
                                string name,
                                string code,
                                string country,
                                string connectionName,
                                bool isCountryUnique,
                                List<string> connectionIps,
                                bool isOptimal,
                                OptimalLocationType optimalType,
                                string optimalCode,
                                string wireguardPublicKey)
        {
            Guard.NotEmpty(name, nameof(name));
            Guard.NotEmpty(code, nameof(code));
            Guard.NotEmpty(connectionName, nameof(connectionName));
            Guard.NotNull(connectionIps, nameof(connectionIps));

            Id = id;
            IsOptimal = isOptimal;
            OptimalType = optimalType;
            OptimalCode = optimalCode;
            WireguardPublicKey = wireguardPublicKey;
            Name = name;
            Code = code;
            Country = country;
            ConnectionName = connectionName;
            IsCountryUnique = isCountryUnique;
            ConnectionIps = connectionIps;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string Code { get; }
        public string Country { get; }
        public string ConnectionName { get; }
        public bool IsCountryUnique { get; }
        public bool IsOptimal { get; }
        public OptimalLocationType OptimalType { get;  } = OptimalLocationType.None;
        public string OptimalCode { get; }
        /// <summary>
        /// Holds the caller's list instance, so later changes by the caller show here.
        /// </summary>
        public List<string> ConnectionIps { get; }
        public string WireguardPublicKey { get; }

        public string DisplayText
        {
            get => _displayText;
            set => Set(ref _displayText, value);
        }

        /// <summary>
        /// Null-safe. Equals(object) casts with as, so an argument of any other type becomes null
        /// and compares false.
        /// </summary>
        public bool Equals(MultiHopLocation other)
        {
            return other != null && other.ConnectionName == ConnectionName && other.Name == Name && other.Code == Code;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MultiHopLocation);
        }

        public override int GetHashCode()
        {
            return ConnectionName.GetHashCode();
        }
    }
}

/*
 * Description of a multi-hop server location. All fields are read-only except the display text,
 * which is written through the base class's Set. The constructor guards name, code and connection
 * name as non-empty, and connection IPs as non-null, before storing anything. Country, optimal
 * code and the WireGuard key are stored unchecked. Equality compares connection name, name and
 * code, while the hash uses connection name alone. This stays consistent because equal instances
 * always share a connection name.
 */
using System;
using System.Collections.Generic;
using Calvelix.Domain.Common;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class MultiHopLocation : NotifyingDomainModel
    {
        private readonly Guid id;
        private readonly string name;
        private readonly string code;
        private readonly string country;
        private readonly string connectionName;
        private readonly bool isCountryUnique;
        private readonly bool isOptimal;
        private readonly string optimalCode;
        private readonly List<string> connectionIps;
        private readonly string wireguardPublicKey;
        /// <summary>
        /// The initializer value never survives, because the constructor always assigns
        /// optimalType.
        /// </summary>
        private readonly OptimalLocationType optimalType = OptimalLocationType.None;
        private string displayText;

        public MultiHopLocation(
            Guid id,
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

            this.id = id;
            this.isOptimal = isOptimal;
            this.optimalType = optimalType;
            this.optimalCode = optimalCode;
            this.wireguardPublicKey = wireguardPublicKey;
            this.name = name;
            this.code = code;
            this.country = country;
            this.connectionName = connectionName;
            this.isCountryUnique = isCountryUnique;
            // The caller's list is stored directly, not copied, so changes the caller makes
            // afterwards are visible through ConnectionIps.
            this.connectionIps = connectionIps;
        }

        #region Properties

        public Guid Id => id;

        public string Name => name;

        public string Code => code;

        public string Country => country;

        public string ConnectionName => connectionName;

        public bool IsCountryUnique => isCountryUnique;

        public bool IsOptimal => isOptimal;

        public OptimalLocationType OptimalType => optimalType;

        public string OptimalCode => optimalCode;

        /// <summary>
        /// Returns the stored list itself, so callers can add or remove IPs even though the field
        /// is readonly.
        /// </summary>
        public List<string> ConnectionIps => connectionIps;

        public string WireguardPublicKey => wireguardPublicKey;

        public string DisplayText
        {
            get => displayText;
            // DisplayText is the only property with a setter, and it routes through
            // NotifyingDomainModel's Set.
            set => Set(ref displayText, value);
        }

        #endregion Properties

        #region Methods

        public bool Equals(MultiHopLocation other)
        {
            if (other is null)
            {
                return false;
            }

            // Id, country and the optimal fields are ignored, so two locations with different ids
            // but the same connection name, name and code are equal.
            if (other.ConnectionName == ConnectionName && other.Name == Name)
            {
                return other.Code == Code;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            // The as-cast yields null for any other type, and the typed overload turns that into
            // false.
            return Equals(obj as MultiHopLocation);
        }

        public override int GetHashCode()
        {
            // Hashing only ConnectionName is coarser than Equals, but it never gives equal
            // instances different hashes.
            return ConnectionName.GetHashCode();
        }

        #endregion Methods
    }
}

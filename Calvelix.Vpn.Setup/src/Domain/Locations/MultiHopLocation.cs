/*
 * Holds one multi-hop location's connection details, validated once at construction and read-only
 * afterwards, plus a display text that reports changes through the base class's Set. Equality uses
 * connection name, name and code, and the hash uses connection name alone.
 */
using Calvelix.Domain.Common;
using Calvelix.Utilities;
using System.Collections.Generic;

namespace Calvelix.Domain.Locations
{
    public class MultiHopLocation : NotifyingDomainModel
    {
        private readonly System.Guid _id;
        private readonly string _name;
        private readonly string _code;
        private readonly string _country;
        private readonly string _connectionName;
        private readonly bool _isCountryUnique;
        private readonly bool _isOptimal;
        private readonly OptimalLocationType _optimalType = OptimalLocationType.None;
        private readonly string _optimalCode;
        private readonly List<string> _connectionIps;
        private readonly string _wireguardPublicKey;
        private string _displayText;

        /// <summary>
        /// Empty name, code or connection name and a null IP list are rejected before any field is
        /// set; country, optimal code and public key are stored without checks.
        /// </summary>
        public MultiHopLocation(System.Guid id, string name, string code, string country, string connectionName, bool isCountryUnique, List<string> connectionIps, bool isOptimal, OptimalLocationType optimalType, string? optimalCode, string wireguardPublicKey)
        {
            Guard.NotEmpty(name, Localized.LocationNameEmptyError);
            Guard.NotEmpty(code, Localized.LocationCodeEmptyError);
            Guard.NotEmpty(connectionName, Localized.LocationConnectionNameEmptyError);
            Guard.NotNull(connectionIps, Localized.LocationConnectionIpListNullError);

            _id = id;
            _isOptimal = isOptimal;
            _optimalType = optimalType;
            _optimalCode = optimalCode;
            _wireguardPublicKey = wireguardPublicKey;
            _name = name;
            _code = code;
            _country = country;
            _connectionName = connectionName;
            _isCountryUnique = isCountryUnique;
            // The caller's list is stored by reference and returned by ConnectionIps, so adding to
            // it later changes this location's IPs.
            _connectionIps = connectionIps;
        }

        public System.Guid Id => _id;
        public string Name => _name;
        public string Code => _code;
        public string Country => _country;
        public string ConnectionName => _connectionName;
        public bool IsCountryUnique => _isCountryUnique;
        public bool IsOptimal => _isOptimal;
        public OptimalLocationType OptimalType => _optimalType;
        public string OptimalCode => _optimalCode;
        public List<string> ConnectionIps => _connectionIps;
        public string WireguardPublicKey => _wireguardPublicKey;

        public string DisplayText
        {
            get => _displayText;
            // Passing the property name lets bound listeners know which property changed.
            set => Set(ref _displayText, value, nameof(DisplayText));
        }

        public bool Equals(MultiHopLocation? other)
        {
            // Id, country and IPs are ignored, so two locations with different ids but the same
            // three strings are equal.
            return other is not null && other.ConnectionName == ConnectionName && other.Name == Name && other.Code == Code;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as MultiHopLocation);
        }

        public override int GetHashCode()
        {
            // Equal objects share a connection name, so they get the same hash; the constructor
            // guard keeps ConnectionName non-empty.
            return ConnectionName.GetHashCode();
        }
    }
}

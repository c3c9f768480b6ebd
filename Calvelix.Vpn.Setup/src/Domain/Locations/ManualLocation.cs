/*
 * Holds one manually entered server with credentials, host, optional port and protocol, plus an
 * Index that marks its position in the recent list. SaveLastManualLocation puts a new entry in
 * front of up to two earlier ones, copying those through the copy constructor so each Index grows
 * by one.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.VPN;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class ManualLocation
    {
        public string Username => _username;
        public string Password => _password;
        public string Host => _host;
        public int? Port => _port;
        public VpnProtocol Protocol => _protocol;
        public int Index => _index;

        private readonly string _username;
        private readonly string _password;
        private readonly string _host;
        private readonly int? _port;
        private readonly VpnProtocol _protocol;
        private readonly int _index;
        public ManualLocation(string username, string password, string host, int? port, VpnProtocol protocol, int index = 1)
        {
            Guard.NotEmpty(username, nameof(username));
            Guard.NotEmpty(password, nameof(password));
            Guard.NotEmpty(host, nameof(host));

            _username = username;
            _password = password;
            _host = host;
            _port = port;
            _protocol = protocol;
            _index = index;
        }


        /// <summary>
        /// Copies every value but adds one to Index, marking the entry as one place older.
        /// </summary>
        public ManualLocation(ManualLocation location)
        {
            _username = location.Username;
            _password = location.Password;
            _host = location.Host;
            _port = location.Port;
            _protocol = location.Protocol;
            _index = location.Index + 1;
        }

        public void SaveLastManualLocation(UserSettings settings)
        {
            // Equality ignores Index, so an entry already present by credentials, host, port and
            // protocol leaves the list and its order unchanged.
            if (settings.RecentManualLocations.Contains(this)) return;

            var recentManualLocations = new List<ManualLocation> {this};
            // Keeps at most three entries: with X, Y, Z saved and a new N at default index 1, the
            // result is N, then copies of X and Y with Index raised by one, and Z is dropped.
            recentManualLocations.AddRange(settings.RecentManualLocations.Take(2).Select(els => new ManualLocation(els)));
            settings.RecentManualLocations = recentManualLocations;
        }

        public override string ToString()
        {
            // Only a port of 0 is omitted; a null port fails this test and prints as an empty
            // string between host and protocol.
            return Port == 0
                ? $"{Host} {Protocol}"
                : $"{Host} {Port} {Protocol}";
        }

        public override bool Equals(object obj)
        {
            return obj is ManualLocation otherConfig
                   && otherConfig.Username == Username
                   && otherConfig.Password == Password
                   && otherConfig.Host == Host
                   && otherConfig.Port == Port
                   && otherConfig.Protocol == Protocol;
        }

        /// <summary>
        /// Built from host, protocol and port, all of which Equals compares, so equal entries hash
        /// alike; credentials are left out.
        /// </summary>
        public override int GetHashCode() => (Host + Protocol.ToString() + Port.ToString()).GetHashCode();
    }
}

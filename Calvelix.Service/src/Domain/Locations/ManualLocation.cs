/*
 * Represents a user-entered VPN server: its credentials, host, optional port and protocol, plus an
 * Index marking its place in the recent history. SaveLastManualLocation puts a new entry at the
 * front of the recent list in UserSettings and keeps up to two older ones, copying each with its
 * Index raised by one. Equality covers every value except Index, so the same server keeps matching
 * after it moves within the history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class ManualLocation
    {
        public ManualLocation(
            string username,
            string password,
            string host,
            int? port,
            VpnProtocol protocol,
            int index = 1
        )
        {
            Guard.NotEmpty(username, "username");
            Guard.NotEmpty(password, "password");
            Guard.NotEmpty(host, "host");

            _username = username;
            _password = password;
            _host = host;
            _port = port;
            _protocol = protocol;
            _index = index;
        }

        /// <summary>
        /// Raises Index by one. This is used when entries move down the recent list, and the guards
        /// are skipped because the values come from an existing instance.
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

        public string Username => _username;
        private readonly string _username;

        public string Password => _password;
        private readonly string _password;

        public string Host => _host;
        private readonly string _host;

        public int? Port => _port; // port 0 means [default for selected protocol]
        private readonly int? _port;

        public VpnProtocol Protocol => _protocol;
        private readonly VpnProtocol _protocol;

        public int Index => _index;
        private readonly int _index;

        public void SaveLastManualLocation(UserSettings settings)
        {
            // Contains uses Equals, which ignores Index, so an already listed server leaves the
            // list and its order unchanged.
            if (settings.RecentManualLocations.Contains(this)) return;

            var locationsHistory = new List<ManualLocation>();

            locationsHistory.Add(this);
            // With [X(1), Y(2), Z(3)] saved, adding N(1) gives [N(1), X(2), Y(3)], and Z is
            // dropped.
            locationsHistory.AddRange(
                settings.RecentManualLocations.Take(2)
                .Select(x => new ManualLocation(x))
            );

            settings.RecentManualLocations = locationsHistory;
        }

        public override string ToString()
        {
            // Shows the port only when it is not 0, the value that means the protocol's default
            // port.
            return Port != 0
                ? $"{Host}:{Port} ({Protocol})"
                : $"{Host} ({Protocol})";
        }

        public override bool Equals(object obj)
        {
            if (obj is ManualLocation otherLocation)
            {
                return otherLocation.Username == Username
                        && otherLocation.Password == Password
                        && otherLocation.Host == Host
                        && otherLocation.Port == Port
                        && otherLocation.Protocol == Protocol;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses a subset of the fields compared in Equals, so equal instances always hash
            // alike.
            return (Host + Protocol + Port).GetHashCode();
        }
    }
}

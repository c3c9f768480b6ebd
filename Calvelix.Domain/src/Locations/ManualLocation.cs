/*
 * A user-entered connection target made of credentials, host, optional port, protocol and an
 * Index. Equality compares credentials, host, port and protocol but not Index. The hash uses only
 * host, protocol and port, which equal objects always share. SaveLastManualLocation keeps a
 * most-recent-first list of at most three entries in the settings.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;

namespace Calvelix.Domain.Locations
{
    public class ManualLocation
    {
        public ManualLocation(string username, 
                              string password, 
                              string host, 
                              int? port, 
                              VpnProtocol protocol,
                              int index = 1)
        {
            Guard.NotEmpty(username, nameof(username));
            Guard.NotEmpty(password, nameof(password));
            Guard.NotEmpty(host, nameof(host));

            Username = username;
            Password = password;
            Host = host;
            Port = port;
            Protocol = protocol;
            Index = index;
        }

        /// <summary>
        /// Copy used when an entry moves down the recent list: all values are kept and Index goes
        /// up by one, so 1 becomes 2. The guards of the main constructor don't run here.
        /// </summary>
        public ManualLocation(ManualLocation location)
        {
            Username = location.Username;
            Password = location.Password;
            Host = location.Host;
            Port = location.Port;
            Protocol = location.Protocol;
            Index = location.Index + 1;
        }

        public string Username { get; }
        public string Password { get; }
        public string Host { get; }
        public int? Port { get; }
        public VpnProtocol Protocol { get; }
        public int Index { get; }

        /// <summary>
        /// If an equal entry is already stored, the list is left untouched, including its order.
        /// Otherwise this entry goes first, followed by copies of the first two older entries with
        /// each Index raised, so at most three remain; [A(1), B(2), C(3)] plus D(1) gives [D(1),
        /// A(2), B(3)].
        /// </summary>
        public void SaveLastManualLocation(UserSettings settings)
        {
            if (settings.RecentManualLocations.Contains(this))
            {
                return;
            }

            var recentList = new List<ManualLocation> { this };
            recentList.AddRange(settings.RecentManualLocations
                                        .Take(2)
                                        .Select(x => new ManualLocation(x)));
            settings.RecentManualLocations = recentList;
        }

        /// <summary>
        /// Port 0 gives "host (protocol)". Any other value gives "host:port (protocol)", and a null
        /// port formats as empty text there.
        /// </summary>
        public override string ToString()
        {
            return Port == 0 ? $"{Host} ({Protocol})" : $"{Host}:{Port} ({Protocol})";
        }

        public override bool Equals(object obj)
        {
            return obj is ManualLocation objCast 
                   && objCast.Username == Username
                   && objCast.Password == Password
                   && objCast.Host == Host
                   && objCast.Port == Port
                   && objCast.Protocol == Protocol;
        }

        public override int GetHashCode()
        {
            return (Host + Protocol + Port).GetHashCode();
        }
    }
}

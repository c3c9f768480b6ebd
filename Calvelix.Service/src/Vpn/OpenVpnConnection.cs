/*
 * Holds the settings for one VPN connection. The config path and credentials are fixed at
 * construction and checked for null by Guard.ArgumentNotNull, while the Tag and the DNS host list
 * stay mutable.
 */
namespace Calvelix.Vpn
{
    using System.Collections.Generic;
    using Calvelix;

    public class OpenVpnConnection
    {
        private readonly string openVpnConfigPath;
        private object tag;
        private readonly string username;
        private readonly string password;
        private IList<string> dnsHosts = new List<string>();

        public OpenVpnConnection(string openVpnConfigPath, string username, string password)
        {
            Guard.ArgumentNotNull(openVpnConfigPath, "openVpnConfigPath", null);
            Guard.ArgumentNotNull(username, "username", null);
            Guard.ArgumentNotNull(password, "password", null);
            this.openVpnConfigPath = openVpnConfigPath;
            this.username = username;
            this.password = password;
        }

        public string OpenVpnConfigPath => this.openVpnConfigPath;

        public object Tag
        {
            get => this.tag;

            set => this.tag = value;
        }

        public string UserName => this.username;

        public string Password => this.password;

        /// <summary>
        /// Starts as an empty list. The setter replaces the reference, so the property can be set
        /// to null and callers will then see null.
        /// </summary>
        public IList<string> DnsHosts
        {
            get => this.dnsHosts;

            set => this.dnsHosts = value;
        }
    }
}

/*
 * Shortens a three-label domain name by replacing its middle label with the value of
 * GetFirstTwoSymbols. Blank input becomes an empty string. Names containing the default domain, IP
 * addresses, and names with any other label count come back unchanged.
 */
using System;
using System.Net;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Networking.DnsService.Extensions
{
    public static class DomainNameExtensions
    {
        private const string DefaultCalvelixDomain = "calvelix.com";

        public static string TruncateIfSensitive(this string domainName)
        {
            if (string.IsNullOrWhiteSpace(domainName))
            {
                return string.Empty;
            }

            if (domainName.Contains(DefaultCalvelixDomain, StringComparison.OrdinalIgnoreCase))
            {
                return domainName;
            }

            if (IPAddress.TryParse(domainName, out _))
            {
                return domainName;
            }

            var parts = domainName.Split('.');
            // For example, "mail.example.org" splits into three parts and is shortened, while
            // "a.b.c.d" has four parts and is returned as is.
            if (parts.Length != 3)
            {
                return domainName;
            }

            return $"{parts[0]}.{parts[1].GetFirstTwoSymbols()}.{parts[2]}";
        }
    }
}

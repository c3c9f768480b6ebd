using System.Text.RegularExpressions;

namespace Calvelix.Service.Firewall
{
    /// <summary>
    ///     A generated regular expression extension to parse routes from operation system.
    /// </summary>
    public partial class RouteRegexExtension
    {
        private const string IpPattern = @"(?:\d{1,3}\.){3}\d{1,3}";
        /// <summary>
        /// Gateway also takes any non-space token, like "On-link", and Metric must end the line, so
        /// rows with anything after it are skipped.
        /// </summary>
        private const string RoutePattern = @"^\s*(?<Destination>" + IpPattern + @")\s+(?<Netmask>" + IpPattern + @")\s+(?<Gateway>(?:" + IpPattern + @")|\S+)\s+(?<Interface>" + IpPattern + @")\s+(?<Metric>\d+)$";

        /// <summary>
        ///     Gets a regular expression for parsing routes from operation system.
        /// </summary>
        /// <returns> A <see cref="Regex" /> object built to parse routes from operation system. </returns>
        [GeneratedRegex(RoutePattern)]
        public static partial Regex GetRouteRegex();
    }
}

using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Features.SplitTunneling
{
    /// <summary>
    /// All split tunneling settings read together: app, reverse app and website bypassers.
    /// </summary>
    public class SplitTunnelingData
    {
        public bool IsAppSplitTunnelingEnabled { get; init; }
        public List<UserApplication> Applications { get; init; } = new List<UserApplication>();
        public bool IsReverseAppSplitTunnelingEnabled { get; init; }
        public List<UserApplication> ReverseApplications { get; init; } = new List<UserApplication>();
        public bool IsIpSplitTunnelingEnabled { get; init; }
        public List<string> Websites { get; init; } = new List<string>();

        /// <summary>
        /// True when any bypasser is switched on or holds items.
        /// </summary>
        public bool HasBypasserData =>
            IsAppSplitTunnelingEnabled || IsReverseAppSplitTunnelingEnabled || IsIpSplitTunnelingEnabled
            || Applications?.Any() == true || ReverseApplications?.Any() == true || Websites?.Any() == true;
    }
}

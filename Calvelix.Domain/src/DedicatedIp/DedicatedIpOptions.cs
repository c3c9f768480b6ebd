/*
 * Settable options carrying the dedicated IP token info refresh interval, plus a constant name
 * string.
 */
using System;

namespace Calvelix.Domain.DedicatedIp
{
    public class DedicatedIpOptions
    {
        public const string DedicatedIpOptionsName = "dedicatedIpOptions";

        public TimeSpan DedicatedIpTokenInfoRefreshInterval { get; set; }
    }
}

/*
 * Groups the settable timeouts for webcam protection; each one stays TimeSpan.Zero unless
 * assigned.
 */
using System;

namespace Calvelix.AntivirusService.WebcamProtection.Options
{
    public class WebcamProtectionOptions
    {
        public TimeSpan AccessRequestTimeout { get; set; }
        public TimeSpan DriverStartUpTimeout { get; set; }
        public TimeSpan ProcessBlockingTimeout { get; set; }
    }
}

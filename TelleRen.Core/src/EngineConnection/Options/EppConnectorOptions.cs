/*
 * Holds connection, retry and service-start timing settings for the "EppConnector" configuration
 * section; an unset TimeSpan stays zero.
 */
using System;

namespace TelleRen.Core.EngineConnection.Options
{
    public class EppConnectorOptions
    {
        public const string ConfigurationSection = "EppConnector";

        public TimeSpan ConnectionTimeout { get; set; }
        public TimeSpan RetryInterval { get; set; }
        public TimeSpan ServiceStartTimeout { get; set; }
    }
}

/*
 * Holds one connection timeout setting for the "EppConnection" configuration section.
 */
using System;

namespace TelleRen.Core.EngineConnection.Options;

public class EppConnectionOptions
{
    public const string ConfigurationSection = "EppConnection";

    public TimeSpan ConnectionTimeout { get; set; }
}

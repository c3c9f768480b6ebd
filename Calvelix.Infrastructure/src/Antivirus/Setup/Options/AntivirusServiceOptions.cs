/*
 * Settings read from the AntivirusService configuration section: service name and start timeout.
 */
using System;

namespace Calvelix.Infrastructure.Antivirus.Setup.Options;

public class AntivirusServiceOptions
{
    public const string ConfigurationSection = "AntivirusService";

    public string ServiceName { get; set; }

    public TimeSpan StartTimeout { get; set; }
}

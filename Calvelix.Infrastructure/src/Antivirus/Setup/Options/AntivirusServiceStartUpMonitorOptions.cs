/*
 * Start-up monitor settings bound from the "AntivirusService" configuration section.
 * AntivirusSetupService uses ServiceName to find the Windows service.
 */
using System;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Antivirus.Setup.Options;

public record AntivirusServiceStartUpMonitorOptions : IServiceStartUpMonitorOptions
{
    public const string ConfigurationSection = "AntivirusService";
    public TimeSpan StartTimeout { get; set; }

    public string ServiceName { get; init; }

    public int EventId { get; init; }

    public string EventPath { get; init; }
}

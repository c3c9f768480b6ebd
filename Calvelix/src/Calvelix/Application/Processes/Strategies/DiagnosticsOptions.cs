/*
 * Settings for finding and launching the diagnostics tool, together with the name of the
 * configuration section they belong to.
 */
using System;

namespace Calvelix.Application.Processes.Strategies;

public record DiagnosticsOptions
{
    public const string ConfigurationSection = "diagnostics";

    public required string ToolName { get; init; }
    public required string ToolPath { get; init; }
    public required TimeSpan DiagnosticsCollectionInterval { get; init; }
}

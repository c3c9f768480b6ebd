/*
 * Immutable options record of three path strings and a temp-files limit, all required at
 * initialization.
 */
namespace Calvelix.AntivirusService.Features.EngineConnection.Options
{
    public record EngineDiagnosticsOptions
    {
        public const string ConfigurationSection = "engineDiagnostics";

        public required string DiagnosticsZipPath { get; init; }
        public required string EngineTempDirectory { get; init; }
        public required string EngineLogsDirectory { get; init; }
        /// <summary>
        /// Limit is expressed in megabytes, not bytes.
        /// </summary>
        public required int TempFilesLimitInMb { get; init; }
    }
}

/*
 * Turns versions into dotted text and reads a release stage from an informational version written
 * as four dotted numbers, a dash and a word.
 */
using System.Text.RegularExpressions;

using Calvelix.Utilities.AppVersion.Models;

namespace Calvelix.Utilities.AppVersion.Mappers;

public static partial class VersionMapper
{
    public static string ToVersionString(this Version version)
    {
        return $"{version.Major}.{version.Minor}.{version.Build}.{version.MinorRevision}";
    }

    public static ReleaseStage MapInformationalVersionToReleaseStage(string? informationalVersion)
    {
        if (string.IsNullOrWhiteSpace(informationalVersion))
        {
            return ReleaseStage.None;
        }

        var match = ReleaseStageRegex().Match(informationalVersion);

        return match.Success && match.Groups.Count == 2 && Enum.TryParse(match.Groups[1].Value, true, out ReleaseStage releaseStage)
            ? releaseStage
            : ReleaseStage.None;
    }

    [GeneratedRegex(@"^\d+\.\d+\.\d+\.\d+-([a-zA-Z]+)$", RegexOptions.IgnoreCase)]
    private static partial Regex ReleaseStageRegex();
}

using System.Text.RegularExpressions;

namespace Calvelix.Utilities.Parsing.VersionParsing;

/// <summary>
/// Reads versions such as "4.5.2" out of free text, for example an update's title.
/// </summary>
public static class VersionParser
{
    private static readonly Regex VersionRegex = new(RegexPatterns.VersionWithGroups);

    /// <summary>
    /// The first version in the text; text without one gives 0.0, so it sorts below any release.
    /// </summary>
    public static Version ParseVersion(string? text)
    {
        var match = VersionRegex.Match(text ?? string.Empty);
        return match.Success ? ToVersion(match) : new Version(0, 0);
    }

    private static Version ToVersion(Match match)
    {
        static int Part(Match m, string name) => m.Groups[name].Success ? int.Parse(m.Groups[name].Value) : 0;
        return new Version(Part(match, "Major"), Part(match, "Minor"), Part(match, "Build"));
    }
}

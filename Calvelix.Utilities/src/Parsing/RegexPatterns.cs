namespace Calvelix.Utilities.Parsing;

public static class RegexPatterns
{
    /// <summary>
    /// Optional operator group matching &lt;, &gt;, &lt;= or &gt;=; it may match nothing.
    /// </summary>
    public const string ComparisonOperator = @"((?:<|>)=?)?";
    /// <summary>
    /// Minor and Build are optional, so "5" matches with only Major set.
    /// </summary>
    public const string VersionWithGroups = @"(?<Major>\d+)(.(?<Minor>\d+))?(.(?<Build>\d+))?";

    /// <summary>
    /// Pattern that matches one or more whitespace characters.
    /// </summary>
    public const string WhiteSpacePattern = @"\s+";

    /// <summary>
    /// Pattern that matches one or more digits.
    /// </summary>
    public const string DigitsPattern = @"\d+";
}

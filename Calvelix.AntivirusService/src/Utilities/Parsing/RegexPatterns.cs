/*
 * Shared regex strings. ComparisonOperator also matches empty text because its whole group is
 * optional.
 */
namespace Calvelix.Utilities.Parsing
{
    public static class RegexPatterns
    {
        /// <summary>
        /// For the input 10.2, Major captures 10, Minor captures 2, and Build stays unmatched.
        /// </summary>
        public const string VersionWithGroups = @"(?<Major>\d+)(.(?<Minor>\d+))?(.(?<Build>\d+))?";
        public const string WhiteSpacePattern = @"\s+";
        public const string ComparisonOperator = @"((?:<|>)=?)?";
    }
}

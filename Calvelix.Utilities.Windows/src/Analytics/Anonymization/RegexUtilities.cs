using System.Text.RegularExpressions;

namespace Calvelix.Utilities.Windows.Analytics.Anonymization
{
    public static partial class RegexUtilities
    {
        public static Regex GetUsersPathRegex()
        {
            return UsersPathRegex();
        }

        /// <summary>
        /// The lookbehind keeps the drive and Users prefix. The match stops at a backslash or at a
        /// character invalid in file names.
        /// </summary>
        [GeneratedRegex(@"(?<=\w:\\users\\)([^\\:*?""<>|]+)", RegexOptions.IgnoreCase)]
        private static partial Regex UsersPathRegex();
    }
}

using System.Text.RegularExpressions;
using System;
using Calvelix.Utilities.Environments;

namespace Calvelix.Utilities.Windows.Analytics.Anonymization
{
    public class UserDataRemover : IUserDataRemover
    {
        private const string UserNameMask = "{userName}";

        private readonly string _userName;
        private readonly Regex _usersPathRegex;

        public UserDataRemover(IEnvironment environment)
        {
            _userName = environment.GetUserName() ?? "";
            _usersPathRegex = RegexUtilities.GetUsersPathRegex();
        }

        public string RemoveUserData(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            value = _usersPathRegex.Replace(value, UserNameMask);

            // Backslashes on both sides restrict the match to whole path segments. For example,
            // D:\data\someone\x becomes D:\data\{userName}\x when someone is the current user.
            return value.Replace(AddSlashes(_userName), AddSlashes(UserNameMask), StringComparison.InvariantCultureIgnoreCase);
        }

        private static string AddSlashes(string path)
        {
            return "\\" + path + "\\";
        }
    }
}

/*
 * Holds an application's name, path and selection flag, fixed at construction, and defines
 * equality by path alone, ignoring case. Two entries with the same path but different names or
 * selection compare equal.
 */
using Calvelix.Utilities;
using System.Diagnostics;

namespace Calvelix.Domain.Features.SplitTunneling
{
    [DebuggerDisplay("{ApplicationName}, IsSelected {IsSelected}")]
    public class UserApplication
    {
        private readonly string applicationName;

        private readonly string applicationPath;

        private readonly bool isSelected;

        public UserApplication(string applicationName, string applicationPath, bool isSelected)
        {
            Guard.NotEmpty(applicationName, nameof(applicationName));
            Guard.NotEmpty(applicationPath, nameof(applicationPath));

            this.applicationName = applicationName;
            this.applicationPath = applicationPath;
            this.isSelected = isSelected;
        }

        public string ApplicationName => applicationName;

        public string ApplicationPath => applicationPath;

        public bool IsSelected => isSelected;

        public bool HasSamePath(string otherApplicationPath) => string.Equals(otherApplicationPath, ApplicationPath, System.StringComparison.CurrentCultureIgnoreCase);

        public override bool Equals(object obj)
        {
            return obj is UserApplication userApplication &&
                   HasSamePath(userApplication.ApplicationPath);
        }

        /// <summary>
        /// Upper-cases the path so paths that HasSamePath treats as equal hash alike; for example
        /// "C:\App.exe" and "c:\app.exe" both hash as "C:\APP.EXE".
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = ApplicationPath.ToUpper().GetHashCode();

            return hashCode;
        }
    }
}

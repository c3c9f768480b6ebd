/*
 * Immutable description of a discovered application, holding its display name, launch path and
 * icon path; the debugger shows the name and path.
 */
using System.Diagnostics;

namespace Calvelix.Infrastructure.UserApps.Models
{
    [DebuggerDisplay("{Name}, {AppPath}")]
    public class UserApp
    {
        public UserApp(string name, string appPath, string iconPath)
        {
            Name = name;
            AppPath = appPath;
            IconPath = iconPath;
        }

        public string Name { get; }
        public string AppPath { get; }
        public string IconPath { get; }
    }
}

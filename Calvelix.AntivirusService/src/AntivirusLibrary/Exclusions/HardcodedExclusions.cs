/*
 * Builds two exclusion lists once, at construction: scan exclusions from the fixed file paths plus
 * the program directories, and on-access exclusions from the same file paths plus the quarantine
 * directory, with the .sys entries added only in debug environments. Entries keep their %...%
 * placeholders unexpanded here.
 */
using System.Linq;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusLibrary.Exclusions
{
    public class HardcodedExclusions : IHardcodedExclusions
    {
        private static readonly string[] debugProcessDirectories =
        {
            @"C:\Windows\System32\drivers\dxgkrnl.sys",
            @"C:\Windows\System32\dxgmms1.sys",
            @"C:\Windows\System32\wdmaudio.sys",
        };

        private static readonly string[] processDirectories =
        {
            @"%ProgramFiles%\TelleRen\",
            @"%ProgramFiles(x86)%\TelleRen\",
        };
        
        private static readonly string[] fileExclusions =
        {
            @"%Windows%\System32\wintrust.dll",
            @"%Windows%\System32\wbemcomn.dll",
        };

        public HardcodedExclusions(
            string quarantinePath, IEnvironmentNameProvider environmentNameProvider)
        {
            ScanExclusions = GetScanExclusions();
            OnAccessExclusions = GetOnAccessExclusions(quarantinePath, environmentNameProvider);
        }

        /// <summary>
        /// Computed once in the constructor; callers get the same array instance on each read, so a
        /// change made to it is seen by every later reader.
        /// </summary>
        public string[] ScanExclusions { get; }

        public string[] OnAccessExclusions { get; }

        private static string[] GetScanExclusions()
        {
            return fileExclusions.Concat(processDirectories).ToArray();
        }

        private static string[] GetOnAccessExclusions(
            string quarantinePath, IEnvironmentNameProvider environmentNameProvider)
        {
            var quarantineDirectories = fileExclusions.Concat(new[]
            {
                quarantinePath.EnsureEndsWithDirectorySeparator()
            });

            // Outside debug, the list is the two file exclusions followed by the quarantine path;
            // in debug, the three .sys paths are appended after it.
            if (!environmentNameProvider.IsDebug)
            {
                return quarantineDirectories.ToArray();
            }

            var debugDirectories = quarantineDirectories.Concat(debugProcessDirectories);
            return debugDirectories.ToArray();
        }
    }
}

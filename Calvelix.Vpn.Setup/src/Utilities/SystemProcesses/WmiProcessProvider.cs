/*
 * Looks up running processes through WMI and maps each result object to ProcessDetails. Every
 * lookup builds a query, runs it in QueryWmi and lets a function pick one result, or null when
 * nothing matches. String values are escaped before they go into a query.
 */
using System.IO;
using System.Linq;
using System.Management;
using Calvelix.LanguageExtensions;

namespace Calvelix.Utilities.SystemProcesses
{
    public class WmiProcessProvider : IProcessProvider
    {
        public ProcessDetails GetProcessDetailsById(int processId)
        {
            return QueryWmi($"{Strings.WIN32_PROCESS_QUERY} where ProcessId = {processId}", enumerable => enumerable.FirstOrDefault());
        }

        public ProcessDetails GetProcessDetailsByPath(string path)
        {
            string processName = EscapeWql(Path.GetFileName(path));
            // Name holds only the file name, so several processes can share it; the
            // case-insensitive full-path comparison picks the right one.
            return QueryWmi($"{Strings.WIN32_PROCESS_QUERY} where Name = '{processName}'", enumerable => enumerable.FirstOrDefault(process => string.Equals(process.Path, path, System.StringComparison.InvariantCultureIgnoreCase)));
        }

        public ProcessDetails GetWindowsStoreProcessDetailsByName(string name)
        {
            name = EscapeWql(name);
            // In WQL LIKE, % matches any run of characters and _ any single character.
            return QueryWmi($"{Strings.WIN32_PROCESS_QUERY} where ExecutablePath like '%{name}_%_x64%\\WindowsApp\\{name}.exe'", enumerable => enumerable.FirstOrDefault());
        }

        private static string EscapeWql(string value)
        {
            // Backslashes are doubled and single quotes get a backslash, so a'b.exe becomes
            // a\'b.exe.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private static T QueryWmi<T>(string query, System.Func<System.Collections.Generic.IEnumerable<ProcessDetails>, T> predicte)
        {
            using var searcher = new ManagementObjectSearcher(query);
            using ManagementObjectCollection processCollection = searcher.Get();
            // Select is lazy, so the mapping runs inside the function given, which must finish
            // enumerating before the searcher and collection are disposed.
            System.Collections.Generic.IEnumerable<ProcessDetails> managementObjects = processCollection.Cast<ManagementObject>().Select(ReadToProcessDetails);

            return predicte(managementObjects);
        }

        private static ProcessDetails ReadToProcessDetails(ManagementObject process)
        {
            // WMI returns ProcessId as a boxed uint, hence the double cast; a missing id makes
            // Value throw.
            int? processId = (int?)(uint?)process.GetPropertyValue("ProcessId");
            string path = (string)process.GetPropertyValue(@"ExecutablePath");
            string commandLine = (string)process.GetPropertyValue("CommandLine");
            return new ProcessDetails(processId.Value, path, commandLine);
        }
    }
}

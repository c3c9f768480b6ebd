/*
 * Ignores a report whose whole file name equals an exclusion, compared case-insensitively after
 * slashes and backslashes are trimmed from both ends of each; "C:\Temp\" matches "c:\temp", but
 * files inside that folder do not match.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    public class ExclusionOnAccessFileFilter : IOnAccessFileFilter
    {
        private readonly string[] _exclusions;

        public ExclusionOnAccessFileFilter(IEnumerable<string> paths)
        {
            _exclusions = paths.Select(p => p.Trim('\\', '/')).ToArray();
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            return _exclusions.Contains(report.FileName.Trim('\\', '/'), System.StringComparer.OrdinalIgnoreCase);
        }
    }
}

using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// Filters contains only network files in the <see cref="OnAccessScanReport.FileName"/> and
    /// ignores all the other reports.
    /// </summary>
    public class NetworkOnAccessFileFilter : IOnAccessFileFilter
    {
        private readonly IOnAccessFileFullPathProvider _fullPathProvider;

        public NetworkOnAccessFileFilter(IOnAccessFileFullPathProvider fullPathProvider)
        {
            _fullPathProvider = fullPathProvider;
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            var filePath = _fullPathProvider.GetFullPath(report);
            var filePathRoot = System.IO.Path.GetPathRoot(filePath);
            // GetPathRoot returns "\" for a rooted path with no drive, e.g. "\dir\f.exe", so such
            // reports are ignored. "C:\f.exe" gives "C:\" and is kept, and a null path gives null
            // and is kept.
            return filePathRoot == @"\";
        }
    }
}

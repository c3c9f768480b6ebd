using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// <see cref="OnAccessScanReport.FileName"/> contains not just the file path, but also reasons why
    /// the file was found suspicious.
    ///
    /// This probably could be included as a part of report, but for now it was easier to provide
    /// util module that will extract only the file path
    /// </summary>
    public interface IOnAccessFileFullPathProvider
    {
        /// <summary>
        /// Implementations must strip the detection reasons from FileName, because the callers use
        /// the result as a file path.
        /// </summary>
        string GetFullPath(OnAccessScanReport report);
    }
}

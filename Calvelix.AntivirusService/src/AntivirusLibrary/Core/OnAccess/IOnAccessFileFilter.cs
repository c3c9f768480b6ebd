using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusService.Contracts.Models.Reporting;
using NLog;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// Filters out <see cref="OnAccessScanReport"/>
    /// </summary>
    public interface IOnAccessFileFilter
    {
        /// <summary>
        /// Decides, whether report should be ignored
        /// </summary>
        /// <param name="report">Report to be filtered</param>
        /// <returns><c>true</c> if report should be ignored and file shouldn't be deleted, <c>false</c> otherwise</returns>
        bool ShouldBeIgnored(OnAccessScanReport report);
    }
}

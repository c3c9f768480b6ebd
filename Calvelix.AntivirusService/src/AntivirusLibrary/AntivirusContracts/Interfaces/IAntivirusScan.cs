using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Calvelix.AntivirusLibrary.AntivirusContracts.Models;
using Calvelix.AntivirusLibrary.Core.Scanning.Results;
using Calvelix.AntivirusService.Contracts.Enums;
using Calvelix.AntivirusService.Contracts.Models.Reporting;
using Calvelix.Utilities;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    /// <summary>
    /// Disposable, so whoever owns an instance must dispose it when finished.
    /// </summary>
    public interface IAntivirusScan : IDisposable
    {
        /// <summary>
        /// This event is emitted only when the notifications (dialogs) about
        /// on access scanning are turned on.
        /// </summary>
        IObservable<OnAccessScanRepetitiveReport> OnAccessRemindedReports { get; }

        IObservable<OnAccessScanReport> OnAccessScanReports { get; }

        /// <summary>
        /// Start returns an awaitable completion, pause and resume are synchronous, and reload and
        /// stop return tasks.
        /// </summary>
        IAsyncCompletable StartOnAccessScan();

        void PauseOnAccessScan();

        void ResumeOnAccessScan();

        Task ReloadOnAccessScanOptions();

        Task StopOnAccessScan();

        /// <summary>
        /// Starts new scanning.
        /// </summary>
        /// <param name="targetPath">If specified, then only this path will be scanned.</param>
        /// <param name="mode">Scanning mode to use</param>
        IScanResult Scan(
            string targetPath = null,
            ScanningMode mode = ScanningMode.FullScan);
    }
}

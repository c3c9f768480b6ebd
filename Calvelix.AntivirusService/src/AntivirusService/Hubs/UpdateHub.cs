/*
 * Runs antivirus updates on request. It defers an update while a file scan is running and skips it
 * if the last successful update was less than 15 minutes ago. A request made during a scan sets a
 * flag, and the scan-complete handler then retries Update once. Updater state and results go back
 * only to the calling client. Each instance subscribes its own handlers in the constructor and
 * removes them in Dispose.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusLibrary;
using Calvelix.AntivirusLibrary.AntivirusContracts.Updater;
using Calvelix.AntivirusService.Hubs.Interfaces;
using Autofac;
using NLog;

namespace Calvelix.AntivirusService.Hubs
{
    public class UpdateHub : BaseHub<IUpdaterHub>
    {
        private readonly TimeSpan _nextUpdateThreshold = TimeSpan.FromMinutes(15d);
        
        private readonly AntivirusUpdater _updater;
        private readonly AntivirusLicenceProvider _licenceProvider;
        private readonly FileScanner _scanner;

        private bool _retryAfterScanCompletion = false;
        
        /// <summary>
        /// Static, so the throttle applies across all hub instances. It is null until the first
        /// successful update.
        /// </summary>
        private static DateTimeOffset? _lastUpdate;

        public UpdateHub(IComponentContext context) : base(context, LogManager.GetCurrentClassLogger())
        {
            _updater = context.Resolve<AntivirusUpdater>();
            _licenceProvider = context.Resolve<AntivirusLicenceProvider>();
            _scanner = context.Resolve<FileScanner>();

            _updater.OnUpdateComplete += UpdaterOnOnUpdateComplete;
            _updater.OnUpdaterStateChanged += UpdaterOnOnUpdaterStateChanged;
            _scanner.OnFileScanComplete += ScannerOnOnFileScanComplete;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _updater.OnUpdateComplete -= UpdaterOnOnUpdateComplete;
                _updater.OnUpdaterStateChanged -= UpdaterOnOnUpdaterStateChanged;
                // An update deferred during a scan keeps its handler until the scan completes.
                if (!_retryAfterScanCompletion)
                    _scanner.OnFileScanComplete -= ScannerOnOnFileScanComplete;
            }

            base.Dispose(disposing);
        }

        private void UpdaterOnOnUpdateComplete(object sender, UpdaterResult updaterResult)
        {
            Logger.Info(updaterResult);
            Clients.Caller.NotifyWithUpdateResult(updaterResult);
        }
        
        private void UpdaterOnOnUpdaterStateChanged(object sender, UpdaterState updaterState)
        {
            Logger.Info(updaterState);
            Clients.Caller.NotifyWithUpdaterState(updaterState);
        }
        
        private void ScannerOnOnFileScanComplete(object sender, int totalFilesScanned)
        {
            if (_retryAfterScanCompletion)
            {
                _scanner.OnFileScanComplete -= ScannerOnOnFileScanComplete;
                // The returned task is not awaited and its result is discarded.
                Update();
            }
        }
        
        public async Task<UpdaterResult> Update()
        {
            if (_scanner.IsScanning())
            {
                // This returns before the try, so the finally does not clear the flag and the
                // retry stays armed.
                _retryAfterScanCompletion = true;
                return UpdaterResult.NothingToUpdate;
            }

            try
            {
                // Example: last update at minute 0. A call at minute 10 finds 0+15 > 10, skips the
                // update and still reports Success. A call at minute 15 runs it.
                if (!_lastUpdate.HasValue || _lastUpdate.Value.Add(_nextUpdateThreshold) <= DateTimeOffset.UtcNow)
                {
                    await Task.Run(UpdateInternal);
                    // Set only after UpdateInternal returns without throwing, so a failed update
                    // can be retried at once.
                    _lastUpdate = DateTimeOffset.UtcNow;
                }

                return UpdaterResult.Success;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return UpdaterResult.Error;
            }
            finally
            {
                // Clears any pending retry once an attempt has run, whether it updated, was
                // throttled or failed.
                _retryAfterScanCompletion = false;
            }
        }

        private void UpdateInternal()
        {
            _updater.Update(_licenceProvider.LicensePath);
        }
    }
}

/*
 * Lets clients control the scanning engine over SignalR: report and broadcast its state, store
 * licence details and exclusions, initialize or uninitialize it, and delete threat files.
 * Initialize waits out a running update before starting the engine and passes it the licence
 * record stored earlier through SetLicenseInformation, so the licence should be set first. Engine
 * state changes are pushed to all connected clients, not only the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using Calvelix.AntivirusLibrary;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts;
using Calvelix.AntivirusLibrary.AntivirusContracts.Updater;
using Calvelix.AntivirusService.Hubs.Interfaces;

namespace Calvelix.AntivirusService.Hubs
{
    public class EngineControlHub : BaseHub<IEngineControlHub>
    {
        #region constructor

        private readonly EngineControl _engineControl;
        private readonly AntivirusLicenceProvider _licenceProvider;
        private readonly ExceptedPathsProvider _exceptedPathsProvider;
        private readonly AntivirusUpdater _antivirusUpdater;

        public EngineControlHub(IComponentContext context) : base(context, LogManager.GetCurrentClassLogger())
        {
            _engineControl = context.Resolve<EngineControl>();
            _licenceProvider = context.Resolve<AntivirusLicenceProvider>();
            _exceptedPathsProvider = context.Resolve<ExceptedPathsProvider>();
            _antivirusUpdater = context.Resolve<AntivirusUpdater>();
        }

        #endregion

        #region override methods

        public override async Task OnConnected()
        {
            await base.OnConnected();
            Clients.All.OnEngineStatusChanged(_engineControl.IsInitialized ? EngineState.Initialized : EngineState.Uninitialized);
        }

        public override async Task OnReconnected()
        {
            await base.OnReconnected();
            // After a reconnect, clients are asked to send the licence again before the current
            // engine state is broadcast.
            Clients.All.GetLicense();
            Clients.All.OnEngineStatusChanged(_engineControl.IsInitialized ? EngineState.Initialized : EngineState.Uninitialized);
        }

        #endregion

        #region public methods

        public async Task<bool> Initialize(InitializationOptions options)
        {
            // The engine is not started while an update is in progress; the wait below polls until
            // the updater reports completion.
            if (_antivirusUpdater.IsUpdating)
            {
                await ForceWaitUpdate();
            }

            // Every client sees Initializing first, then Initialized or Uninitialized according to
            // the result.
            Clients.All.OnEngineStatusChanged(EngineState.Initializing);
            var initResult = _engineControl.Initialize(options, _licenceProvider.LicenseInformation);
            Logger.Info("Intialize Engine Result " + (initResult ? "Success" : "Fail"));
            Clients.All.OnEngineStatusChanged(initResult ? EngineState.Initialized : EngineState.Uninitialized);
            return initResult;
        }

        public bool IsLicenseValid()
        {
            var info = _licenceProvider.LicenseInformation;
            // Unlike ContextMenuHub.HasLicense, this skips the path length check and leaves a null
            // or empty path to File.Exists, which returns false for it; LicenseId is unsigned, so
            // the comparison only rejects 0.
            return !(info == null || _licenceProvider.LicenseId <= 0) && File.Exists(_licenceProvider.LicensePath);
        }

        public async Task Uninitialize()
        {
            await _engineControl.Uninitialize();
        }

        public bool SetLicenseInformation(LicenceInformation info)
        {
            try
            {
                // A null info throws here before anything is stored, so the catch returns false
                // and the previous licence record stays in place.
                Logger.Info("License information set, path: " + info.LicencePath);
                _licenceProvider.SetLicenseInformation(info);
                return true;
            }
            catch (NullReferenceException e)
            {
                Logger.Error(e);
                return false;
            }
        }

        public void SetAntivirusExclusions(List<string> exceptions)
        {
            _exceptedPathsProvider.SetExceptedPaths(exceptions);
        }

        public async Task DeleteThreats(List<string> threatsList)
        {
            await _engineControl.DeleteFiles(threatsList);
        }

        public bool IsAntivirusInitialized()
        {
            return _engineControl.IsInitialized;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns once the updater raises OnUpdateComplete or its IsUpdating flag turns false,
        /// checking once a second, so the caller may wait up to a second longer than the update.
        /// </summary>
        private async Task ForceWaitUpdate()
        {
            const int waitTime = 1000;
            var cancelled = false;
            EventHandler<UpdaterResult> handler = null;
            handler = (d, e) =>
            {
                cancelled = true;
                _antivirusUpdater.OnUpdateComplete -= handler;
            };
            _antivirusUpdater.OnUpdateComplete += handler;
            while (!cancelled && _antivirusUpdater.IsUpdating)
            {
                await Task.Delay(waitTime);
            }
            // Detaches the handler in case the loop ended on IsUpdating without the event having
            // fired.
            _antivirusUpdater.OnUpdateComplete -= handler;
        }

        #endregion
    }
}

/*
 * Turns the performance reporter on and off as scans, updates, the engine connection and realtime
 * protection change. Events that mark work beginning (scan initialization, file scan start, update
 * starting, protection not on) stop the reporter at once. Events that mark work ending (engine
 * connected, file scan completed, update completed, protection on) only start it when every
 * condition holds: the engine is connected, no scan is initializing or running, realtime
 * protection is on and no update is running. The manager keeps no state of its own; each start
 * re-queries the current status, so the decision does not depend on the order the events arrive
 * in.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using NLog;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Reporters;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Queries;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using Calvelix.AntivirusService.Features.Update.Events;
using TelleRen.Core.Contracts.EngineConnection;
using TelleRen.Core.Contracts.Update;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.ProcessManagers
{
    public class PerformanceMonitoringManager :
        IHandle<ScanInitializationStarted>,
        IHandle<FileScanStarted>,
        IHandle<FileScanCompleted>,
        IHandle<UpdateStarting>,
        IHandle<AntivirusEngineConnected>,
        IHandle<RealtimeProtectionChanged>,
        IHandle<UpdateCompleted>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly IScanStarter _scanStarter;
        private readonly IAntivirusEngineConnector _antivirusEngineConnector;
        private readonly IPerformanceReporter _performanceReporter;
        private readonly IUpdater _updater;
        private readonly ISender _requestSender;

        public PerformanceMonitoringManager(
            IScanStarter scanStarter, IAntivirusEngineConnector antivirusEngineConnector,
            IPerformanceReporter performanceReporter, IUpdater updater,
            ISender requestSender, IEventAggregator eventAggregator)
        {
            _scanStarter = scanStarter;
            _antivirusEngineConnector = antivirusEngineConnector;
            _performanceReporter = performanceReporter;
            _updater = updater;
            _requestSender = requestSender;
            
            eventAggregator.Subscribe(this, true);
        }

        public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
        {
            await StartMonitoring();
        }

        /// <summary>
        /// A finished file scan still runs the full check, so if the scan starter reports another
        /// scan in progress, monitoring stays off.
        /// </summary>
        public async Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
        {
            await StartMonitoring();
        }

        public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
        {
            StopMonitoring();
            return Task.CompletedTask;
        }

        public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
        {
            // Any status other than On stops monitoring.
            if (message.Status == RealtimeProtectionStatus.On)
            {
                await StartMonitoring();
            }
            else
            {
                StopMonitoring();
            }
        }

        public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
        {
            StopMonitoring();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The full check still asks the updater whether an update is running, so monitoring stays
        /// off while one is in progress.
        /// </summary>
        public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
        {
            await StartMonitoring();
        }

        public Task HandleAsync(UpdateStarting message, CancellationToken cancellationToken)
        {
            StopMonitoring();
            return Task.CompletedTask;
        }

        private async Task StartMonitoring()
        {
            // Starting is guarded by the checks, while stopping is unconditional.
            bool shouldStartMonitoring = await ShouldStartMonitoring();

            if (!shouldStartMonitoring)
            {
                _logger.Info("Skipping performance rerporter start");
                return;
            }

            _logger.Info("Starting performance rerporter");
            _performanceReporter.Start();
        }

        private void StopMonitoring()
        {
            _logger.Info("Stopping performance rerporter");
            _performanceReporter.Stop();
        }

        private async Task<bool> ShouldStartMonitoring()
        {
            // The synchronous checks run first; the realtime protection query and the update check
            // only run when every earlier check has passed.
            bool shouldMonitor = _antivirusEngineConnector.IsConnected()
                && !_scanStarter.IsInitializationOrScanInProgress();

            if (shouldMonitor)
            {
                shouldMonitor = await IsRealtimeProtectionOn();
            }

            if (shouldMonitor)
            {
                shouldMonitor = !await _updater.IsUpdating();
            }

            return shouldMonitor;
        }

        private async Task<bool> IsRealtimeProtectionOn()
        {
            // The status is fetched through a query on each start rather than taken from the last
            // RealtimeProtectionChanged event, so a start triggered by any other event also sees
            // the current status.
            RealtimeProtectionStatus status = await _requestSender.Send(new RealtimeProtectionStatusQuery());

            return status == RealtimeProtectionStatus.On;
        }
    }
}

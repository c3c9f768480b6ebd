/*
 * Answers context-menu requests over SignalR: starting a custom scan broadcasts the selected paths
 * to every connected client, while queueing keeps them to be read back later through
 * GetQueuedScans. CanScan combines the licence check with the scanner's and updater's busy states,
 * using services resolved from the container.
 */
using System.Collections.Generic;
using System.IO;
using Autofac;
using Calvelix.AntivirusLibrary;
using System.Linq;
using Microsoft.AspNet.SignalR;
using System;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts;
using Calvelix.AntivirusService.Hubs.Interfaces;

namespace Calvelix.AntivirusService.Hubs
{
    public class ContextMenuHub : BaseHub<IContextMenuHub>
    {
        #region constructor

        private readonly AntivirusLicenceProvider _licenceProvider;
        private readonly FileScanner _fileScanner;
        private readonly AntivirusUpdater _antivirusUpdater;
        /// <summary>
        /// Static so the queue outlives each hub instance; it stays null until the first
        /// QueueCustomScan, and each call replaces the earlier list rather than adding to it.
        /// </summary>
        private static IEnumerable<string> _queuedPaths;

        public ContextMenuHub(IComponentContext context) : base(context, LogManager.GetCurrentClassLogger())
        {
            _licenceProvider = context.Resolve<AntivirusLicenceProvider>();
            _fileScanner = context.Resolve<FileScanner>();
            _antivirusUpdater = context.Resolve<AntivirusUpdater>();
        }

        #endregion

        #region public methods

        public void StartCustomScan(List<string> selectedPaths)
        {
            Logger.Info("Starting custom scan for selected paths:");
            Logger.Info(string.Join(Environment.NewLine, selectedPaths.ToArray()));
            Clients.All.OnStartCustomScan(selectedPaths);
        }

        public void QueueCustomScan(List<string> selectedPaths)
        {
            Logger.Info("Queueing custom scan for selected paths:");
            Logger.Info(string.Join(Environment.NewLine, selectedPaths.ToArray()));
            _queuedPaths = selectedPaths.ToList();
        }

        public bool HasLicense()
        {
            // The null-conditional comparisons yield false when the provider is missing; for
            // example, id 5 with an empty path fails the length check before the file system is
            // asked.
            return _licenceProvider?.LicenseId > 0 && _licenceProvider?.LicensePath?.Length > 0 && File.Exists(_licenceProvider?.LicensePath);
        }

        public bool CanScan()
        {
            // A missing scanner counts as idle.
            return HasLicense() && !(_fileScanner?.IsScanning() ?? false) && !_antivirusUpdater.IsUpdating;
        }

        public IEnumerable<string> GetQueuedScans()
        {
            return _queuedPaths;
        }

        #endregion
    }
}

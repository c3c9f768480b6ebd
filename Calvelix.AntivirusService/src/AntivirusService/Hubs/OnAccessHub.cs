/*
 * Lets clients start and stop on-access scanning and replace its exception list, passing each call
 * to the shared OnAccessScanner with an info log. Scanner events go to every connected client.
 * Each file being scanned is sent out and logged at trace level, and each malicious file is sent
 * out and its file name logged at info level. As in the file-scan hub, a static lock keeps only
 * the newest hub instance subscribed.
 */
using System.Collections.Generic;
using Calvelix.AntivirusLibrary;
using Calvelix.AntivirusLibrary.AntivirusContracts.OnAccess;
using Calvelix.AntivirusService.Hubs.Interfaces;
using Autofac;
using Microsoft.AspNet.SignalR;
using NLog;

namespace Calvelix.AntivirusService.Hubs
{
    public class OnAccessHub : BaseHub<IOnAccessHub>
    {
        private readonly OnAccessScanner _onAccessScanner;
        /// <summary>
        /// Shared by all instances so that handing the event handlers from one hub to the next is
        /// serialised.
        /// </summary>
        private static readonly object SubscriptionLock = new object();
        private static OnAccessHub _subscribedHub;

        public OnAccessHub(IComponentContext context) : base(context, LogManager.GetCurrentClassLogger())
        {
            _onAccessScanner = context.Resolve<OnAccessScanner>();
            // Only the most recently constructed hub stays subscribed; the previous instance's
            // handlers are removed so they do not stack on the scanner.
            lock (SubscriptionLock)
            {
                if (_subscribedHub != null)
                {
                    _subscribedHub._onAccessScanner.OnMaliciousFileFound -= _subscribedHub.OnAccessScannerOnOnMaliciousFileFound;
                    _subscribedHub._onAccessScanner.OnFileBeingScanned -= _subscribedHub._onAccessScanner_OnFileBeingScanned;
                }
                _onAccessScanner.OnMaliciousFileFound += OnAccessScannerOnOnMaliciousFileFound;
                _onAccessScanner.OnFileBeingScanned += _onAccessScanner_OnFileBeingScanned;
                _subscribedHub = this;
            }
        }
        
        public void StartOnAccessScanning(OnAccessScannerOptions options)
        {
            Logger.Info("Starting on access scan");
            // The options go to the scanner unchanged; this hub keeps no record of whether
            // scanning is running.
            _onAccessScanner.Start(options);
        }
        
        public void UpdateExceptedItems(List<string> exceptions)
        {
            Logger.Info("Updating excepted items in on access scanner.");
            _onAccessScanner.UpdateExceptions(exceptions);
        }

        public void StopOnAccessScanning()
        {
            Logger.Info("Stopping on access");
            _onAccessScanner.Stop();
        }

        /// <summary>
        /// Sends each path to all clients, not only the one that started scanning.
        /// </summary>
        private void _onAccessScanner_OnFileBeingScanned(object sender, string path)
        {
            Clients.All.OnFileBeingScanned(path);
            Logger.Trace(path);
        }

        private void OnAccessScannerOnOnMaliciousFileFound(object sender, OnAccessMaliciousFileInfo eventInfo)
        {
            Clients.All.OnMaliciousFileFound(eventInfo);
            Logger.Info(eventInfo.FileName);
        }
    }
}

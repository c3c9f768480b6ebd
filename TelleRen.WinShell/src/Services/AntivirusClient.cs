/*
 * Talks to the antivirus service over short-lived connections: each method builds one from the
 * factory, uses it once and disposes it on return. Availability needs both the service reported as
 * running and a successful connect. A scan request is dropped silently when the connect fails.
 * Exceptions thrown by Connect are not caught here and reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.AntivirusService.Contracts.Models.FileScanner;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using System;

namespace TelleRen.WinShell.Services
{
    public class AntivirusClient : IAntivirusClient
    {
        private readonly IAntivirusService _antivirusService;
        private readonly Func<AntivirusConnection> _createAntivirusConnection;

        public AntivirusClient(IAntivirusService antivirusService,
                               Func<AntivirusConnection> createAntivirusConnection)
        {
            _antivirusService = antivirusService;
            _createAntivirusConnection = createAntivirusConnection;
        }

        public bool IsAntivirusAvailable()
        {
            using AntivirusConnection connection = _createAntivirusConnection();
            // The connection is created and disposed even when the service is not running, because
            // && skips only the Connect call.
            return _antivirusService.IsRunning() && connection.Connect();
        }

        public bool CanScan()
        {
            using AntivirusConnection connection = _createAntivirusConnection();
            // The hub call runs only after a successful connect, because && short-circuits.
            return connection.Connect() && connection.FileScannerHub.Get(h => h.CanScan());
        }

        public void StartScan(IEnumerable<string> paths)
        {
            using AntivirusConnection connection = _createAntivirusConnection();

            if (!connection.Connect())
            {
                return;
            }

            // The paths are copied into an array before sending, so a lazy sequence is enumerated
            // here exactly once.
            var request = new CustomScanRequest
            {
                Paths = paths.ToArray()
            };

            connection.FileScannerHub.Invoke(h => h.StartCustomScan(request));
        }
    }
}

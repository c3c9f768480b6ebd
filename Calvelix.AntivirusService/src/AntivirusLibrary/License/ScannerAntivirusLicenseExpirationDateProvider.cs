/*
 * Reads the license expiration date from the engine's scanner options, answering null while the
 * engine reports itself uninitialized.
 */
using System;
using Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces;
using Calvelix.AntivirusLibrary.Scanner;
using NLog;

namespace Calvelix.AntivirusLibrary.License
{
    public class ScannerAntivirusLicenseExpirationDateProvider : IAntivirusLicenseExpirationDateProvider
    {
        private readonly IEngineControl _engineControl;
        private readonly Lazy<Dalrotia.SavapiNET.Scanner> _lazyScanner;

       private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public ScannerAntivirusLicenseExpirationDateProvider(
            IEngineControl engineControl,
            IScannerFactory scannerFactory)
        {
            _engineControl = engineControl;
            // The factory creates the scanner on the first query made after initialization, and it
            // is reused afterwards; if creation throws, the Lazy rethrows that same exception on
            // every later call.
            _lazyScanner = new Lazy<Dalrotia.SavapiNET.Scanner>(scannerFactory.CreateScanner);
        }

        public DateTime? GetExpirationDate()
        {
            if (!_engineControl.IsInitialized)
            {
                return null;
            }

            var licenseExpirationDate = _lazyScanner.Value.Options.SavapiExpirationData;
            // Logged at Info level on every query.
            _logger.Info($@"License expiration date - {licenseExpirationDate}.");
            return licenseExpirationDate;
        }
    }
}

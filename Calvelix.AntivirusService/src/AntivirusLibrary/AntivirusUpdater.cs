/*
 * Runs the SAVAPI updater executable for each configured update cycle and reports the outcome
 * through events. Update first checks the signing certificate of avupdate.exe, then starts each
 * cycle and blocks on an AutoResetEvent until Updater_OnUpdateFinished signals that the cycle
 * ended. The IsUpdating flag makes a second call that arrives during an update return at once. A
 * failed certificate check or a thrown error is reported as an Error result instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Dalrotia.SavapiNET;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts.Updater;

namespace Calvelix.AntivirusLibrary
{
    public class AntivirusUpdater
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly Updater updater;
        private readonly string avirusFilePath;
        /// <summary>
        /// Starts unsignaled; the updater's finish callback sets it, and it resets itself after
        /// releasing one WaitOne.
        /// </summary>
        private readonly AutoResetEvent _updateFinishedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Cycle names passed one at a time to avupdate.exe; only "express" is listed.
        /// </summary>
        private readonly List<string> _updateCycles = new List<string> { "express" };
        private bool isUpdating;
        public AntivirusUpdater()
        {
            updater = Savapi.Updater;
            avirusFilePath = Path.Combine(Savapi.SavapiSdkBinPath, "avupdate.exe");
            updater.OnUpdateFinished += Updater_OnUpdateFinished;
        }

        public event EventHandler<UpdaterState> OnUpdaterStateChanged;

        public event EventHandler<UpdaterResult> OnUpdateComplete;

        public bool IsUpdating
        {
            get => isUpdating;
            private set => isUpdating = value;
        }

        /// <summary>
        /// Query for latest update signatures, then download and apply them.
        /// This method blocks until the process is done so call it from another thread.
        /// </summary>
        public void Update(string licensePath)
        {
            if (IsUpdating)
                return;

            IsUpdating = true;
            try
            {
                // Throws if any certificate check fails, which skips every cycle and goes to the
                // Error path below.
                CheckFileValidity();

                foreach (string cycle in _updateCycles)
                {
                    logger.Info("Updating cycle: " + cycle);
                    // Only the directory of the licence path is passed; for licensePath
                    // C:\lic\key.lic the arguments become --cycle "express" --cycle-params
                    // "license="C:\lic"".
                    updater.UpdateEngine(avirusFilePath, $"--cycle \"{cycle}\" --cycle-params \"license=\"{Path.GetDirectoryName(licensePath)}\"\"");
                    // Blocks until Updater_OnUpdateFinished sets the event, so cycles run strictly
                    // one after another.
                    _updateFinishedEvent.WaitOne();
                }

                IsUpdating = false;
            }
            catch (Exception e)
            {
                OnUpdaterStateChanged?.Invoke(this, UpdaterState.NotUpdating);
                OnUpdateComplete?.Invoke(this, ConvertToUpdaterResult(UpdateResult.Error));
                _updateFinishedEvent.Set();
                logger.Error(e.Message, "Antivirus updating fail");
                IsUpdating = false;
            }
        }

        /// <summary>
        /// After Update finish or aborts.
        /// </summary>
        private void Updater_OnUpdateFinished(object sender, UpdateFinishedEventArgs e)
        {
            // Raised on the updater's callback thread, before the waiting Update call is released.
            OnUpdateComplete?.Invoke(this, ConvertToUpdaterResult(e.UpdateResult));
            _updateFinishedEvent.Set();
            logger.Info($@"Updating finished with {e.UpdateResult}");
        }

        private UpdaterResult ConvertToUpdaterResult(UpdateResult updateResult)
        {
            // A plain numeric cast, so each UpdateResult value maps to the UpdaterResult member
            // with the same underlying number.
            return (UpdaterResult)updateResult;
        }

        /// <summary>
        /// Loads the certificate from avupdate.exe and checks serial number, issuer, expiry,
        /// subject and thumbprint. Each string check is a case-insensitive "contains" test rather
        /// than exact equality, and the first mismatch throws.
        /// </summary>
        private void CheckFileValidity()
        {
            X509Certificate2 cert = new X509Certificate2(avirusFilePath);
            const string expectedSerialNumber = "390A6B4553AC64AE52962A73DF9447C5";
            if (cert.SerialNumber.IndexOf(expectedSerialNumber, StringComparison.OrdinalIgnoreCase) < 0)
                throw new Exception($@"Certificate SerialNumber has changed: {cert.SerialNumber}");

            const string expectedIssuer = "Thawte EV RSA CA G2";
            if (cert.Issuer.IndexOf(expectedIssuer, StringComparison.OrdinalIgnoreCase) < 0)
                throw new Exception($@"Issuer has changed: {cert.Issuer}");

            // Rejects a certificate whose NotAfter is now or earlier, compared against the local
            // current time.
            if (cert.NotAfter <= DateTimeOffset.Now)
                throw new Exception($@"Certificate expired: {cert.NotAfter.ToString()}");

            const string expectedSubject = "CN= Dalrotia Operations GmbH & Co. KG";
            if (cert.Subject.IndexOf(expectedSubject, StringComparison.OrdinalIgnoreCase) < 0)
                throw new Exception("CN signer has to be \"Dalrotia Operations GmbH & Co. KG CN= ...\"");

            const string expectedSubjectPart = "<expected signer subject part>";
            if (cert.Subject.IndexOf(expectedSubjectPart, StringComparison.OrdinalIgnoreCase) < 0)
                throw new Exception("CN signer has to be \"Dalrotia Operations GmbH & Co. KG CN= ...\"");

            const string expectedThumbprint = "E604F52B5F7CCFB5DD085B71902A5F91D5878A80";
            if (cert.Thumbprint.IndexOf(expectedThumbprint, StringComparison.OrdinalIgnoreCase) < 0)
                throw new Exception($@"Not equal thumbprints: {cert.Thumbprint}");
        }
    }
}

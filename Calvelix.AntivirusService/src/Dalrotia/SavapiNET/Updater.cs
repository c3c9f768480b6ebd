/*
 * Starts an external updater process and reports its exit through the UpdateFinished event. The
 * parameterless UpdateEngine claims the _updateRunning flag, checks the updater's signature, then
 * calls the two-argument overload to launch the process with stderr captured into
 * _updaterOutputBuffer. When the process exits, Updater_Exited passes it to UpdateFinishedHandler,
 * which raises UpdateFinished. On exit code 0 with automatic reload handling it queues an engine
 * reload, guarded by _updaterProcessId so only one reload runs. The running flag is also cleared
 * by Savapi.EngineReloaded, whatever started that reload.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Dalrotia.SavapiNET
{
    public class Updater
    {
        /// <summary>
        /// Holds the Id of the updater whose reload work item is running, or 0 when none is; it is
        /// swapped atomically so a second work item returns at once.
        /// </summary>
        private int _updaterProcessId;
        /// <summary>
        /// 0 means idle and 1 means an update is in progress; it is an int so Interlocked can
        /// change it.
        /// </summary>
        private int _updateRunning;
        private StringBuilder _updaterOutputBuffer;
        public event EventHandler<UpdateFinishedEventArgs> UpdateFinished;

        public Updater()
        {
            _updaterProcessId = 0;
            _updateRunning = 0;
            _updaterOutputBuffer = new StringBuilder();
            // The static event stays subscribed for this instance's lifetime, so an engine reload
            // from any source clears the running flag.
            Savapi.EngineReloaded += Savapi_EngineReloaded;
        }

        public void UpdateEngine()
        {
            // Only one update runs at a time; a call made while the flag is set returns without
            // doing anything. The flag is cleared on a non-zero exit code, when the engine reload
            // finishes, when Savapi is not initialized, or when verification or launch fails.
            if (Interlocked.CompareExchange(ref _updateRunning, 1, 0) != 0)
                return;
            try
            {
                string updaterPath = Path.Combine(Savapi.SavapiSdkBinPath, TextConstants.UpdaterFileName);
                if (!VerifySignature(updaterPath))
                    throw new InvalidProgramException(ExceptionMessages.InvalidProgramException);
                UpdateEngine(updaterPath, TextConstants.UpdaterSubcommand);
            }
            catch
            {
                Interlocked.Exchange(ref _updateRunning, 0);
                throw;
            }
        }

        /// <summary>
        /// Launches the given program as is: it neither checks the signature nor sets the running
        /// flag, which the parameterless overload does before calling it.
        /// </summary>
        public void UpdateEngine(string programPath, string parameters)
        {
            try
            {
                var updater = new Process()
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = programPath,
                        Arguments = TextConstants.UpdaterExtraParameters + parameters,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        WorkingDirectory = Savapi.SavapiSdkBinPath,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardError = true,
                        RedirectStandardOutput = true,
                    }
                };
                // A fresh buffer per launch keeps an earlier run's error text out of this run's
                // result.
                _updaterOutputBuffer = new StringBuilder();
                // Standard output is read and dropped, which drains the pipe so the child does not
                // block on a full buffer.
                updater.OutputDataReceived += (sender, e) => { };
                updater.ErrorDataReceived += Updater_ErrorDataReceived;
                // Without EnableRaisingEvents the Exited event never fires, and no result would be
                // reported.
                updater.EnableRaisingEvents = true;
                updater.Exited += Updater_Exited;
                updater.Start();
                updater.BeginOutputReadLine();
                updater.BeginErrorReadLine();
            }
            catch (Exception)
            {
                // The message carries the program path and parameters; the failure from
                // Process.Start is not passed on.
                throw new Exception(String.Format(ExceptionMessages.UpdaterLaunchException, programPath, parameters));
            }
        }

        private void UpdateFinishedHandler(Process updater)
        {
            if (UpdateFinished != null)
            {
                // Only the Error code attaches the captured stderr text and logs it; other codes,
                // including ones outside UpdateResult, are cast and reported without text.
                if (updater.ExitCode == (int)UpdateResult.Error)
                {
                    Console.Error.WriteLine(ExceptionMessages.UpdaterErrorOccured, updater.ExitCode, _updaterOutputBuffer.ToString());
                    UpdateFinished.Invoke(this, new UpdateFinishedEventArgs((UpdateResult)updater.ExitCode, _updaterOutputBuffer.ToString()));
                }
                else
                    UpdateFinished.Invoke(this, new UpdateFinishedEventArgs((UpdateResult)updater.ExitCode));
            }

            // The reload runs on a thread-pool thread, so the Exited callback returns without
            // waiting for it.
            if (updater.ExitCode == 0 && Savapi.EngineReloadHandling == EngineReloadHandling.Automatic)
                ThreadPool.QueueUserWorkItem((obj) =>
                    {
                        if (Interlocked.CompareExchange(ref _updaterProcessId, updater.Id, 0) != 0)
                            return;
                        if (Savapi.IsInitialized)
                            Savapi.ReloadEngine();
                        else
                            Interlocked.Exchange(ref _updateRunning, 0);
                        Interlocked.Exchange(ref _updaterProcessId, 0);
                    });

            // On exit code 0 the flag stays set until the reload finishes or the work item finds
            // Savapi uninitialized.
            if (updater.ExitCode != 0)
                Interlocked.Exchange(ref _updateRunning, 0);
        }

        /// <summary>
        /// Any failure, such as an unsigned file or an untrusted certificate, returns false. The
        /// subject is matched as a substring.
        /// </summary>
        private static bool VerifySignature(string filePath)
        {
            try
            {
                var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
                // The certificate must chain to a trusted root; its validity period and revocation
                // are not checked, so a signed updater stays valid after its certificate expires.
                var chain = new X509Chain();
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
                if (!chain.Build(certificate))
                    return false;
                return certificate.Subject.Contains(TextConstants.ExpectedSignatureSubject);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Savapi_EngineReloaded(object sender, EventArgs e)
        {
            Interlocked.Exchange(ref _updateRunning, 0);
        }

        private void Updater_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null Data marks the end of the stream; empty lines are skipped too, and lines are
            // appended with no separator.
            if (e?.Data == null)
                return;
            if (!string.IsNullOrEmpty(e.Data))
                _updaterOutputBuffer.Append(e.Data);
        }

        private void Updater_Exited(object sender, EventArgs e)
        {
            // The sender is the Process that raised Exited, the one started in UpdateEngine.
            var updater = sender as Process;
            UpdateFinishedHandler(updater);
        }
    }
}

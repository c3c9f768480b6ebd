/*
 * Wraps the static Savapi engine in an instance that reports progress through state and failure
 * events. Initialize raises Initializing and runs InitInternal on a thread-pool thread. It then
 * raises Initialized, or raises NotInitialized followed by a failure reason. InitializeOnAccess
 * requires the engine to be initialized first and serializes its attempts through an async lock.
 * Engine log messages go to a scan logger from initialization until Dispose removes the handler.
 * All engine state lives in Savapi statics, so every instance of this class sees the same engine.
 */
using System;
using System.Threading.Tasks;
using Dalrotia.SavapiNET;
using NLog;
using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces;
using Calvelix.AntivirusLibrary.Logging;
using Calvelix.AntivirusLibrary.Options;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.Utilities;
using ILogger = NLog.ILogger;

namespace Calvelix.AntivirusLibrary
{
    public class EngineControl : IEngineControl, IDisposable
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Receives the engine's own log messages through Savapi_OnLoggerMessage, while logger
        /// records this class's messages.
        /// </summary>
        private static readonly ILogger avLogger = ScanLogManager.GetLogger<EngineControl>();

        private readonly EngineOptions _options;

        public event EventHandler<EngineState> EngineStateChanged;
        public event EventHandler<OnAccessState> OnAccessStateChanged;
        public event EventHandler<EngineInitializationFailureReason> EngineInitializationFailed;
        public event EventHandler<OnAccessInitializationFailedArgs> OnAccessInitializationFailed;

        /// <summary>
        /// Only InitializeOnAccess takes this lock; Initialize and Uninitialize run without it.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        public EngineControl(EngineOptions options)
        {
            this._options = options;
        }

        /// <summary>
        /// Reads static engine state, so the value is shared across instances.
        /// </summary>
        public bool IsInitialized => Savapi.IsInitialized;

        public bool IsOnAccessInitialized => Savapi.IsOnAccessInitialized;

        public async Task<bool> Initialize(LicenseInformation license)
        {
            // An already initialized engine returns true without raising any event.
            if (this.IsInitialized)
            {
                logger.Info("Engine is already initialized.");
                return true;
            }

            logger.Info("Engine is not yet initialized.");
            this.OnEngineStateChanged(EngineState.Initializing);
            // InitInternal catches its exceptions and returns a reason, so failures arrive here as
            // a value rather than as a throw.
            var result = await this.InitInternal(license);
            if (result != EngineInitializationFailureReason.Success)
            {
                // The state event goes out before the failure event, so handlers see
                // NotInitialized before the reason.
                this.OnEngineStateChanged(EngineState.NotInitialized);
                this.OnEngineInitializationFailed(result);
                return false;
            }
            this.OnEngineStateChanged(EngineState.Initialized);
            return true;
        }
        
        public async Task<bool> InitializeOnAccess()
        {
            // Checked before the lock, so this path returns false without taking the lock or
            // raising events.
            if (!this.IsInitialized)
            {
                logger.Info($"Engine has not been initialized. Returning false.");
                return false;
            }

            using (await this._lock.LockAsync().ConfigureAwait(false))
            {
                // Rechecked inside the lock, so a caller that waited while another succeeded
                // returns true without raising Initializing again.
                if (this.IsOnAccessInitialized)
                {
                    logger.Info($"OnAccess is already initialized.");
                    return this.IsOnAccessInitialized;
                }

                logger.Info($"OnAccess is not yet initialized.");
                this.OnOnAccessStateChanged(OnAccessState.Initializing);

                var result = await EngineControl.InitializeOnAccessAsync();
                if (result != Status.Success)
                    this.OnOnAccessInitializationFailed(result);

                // The outcome comes from the engine's own flag, not from result. For example, a
                // status of OADrivers raises the failure event with expected set to true, and
                // NotInitialized follows only if the engine still reports on-access as not
                // initialized.
                if (!this.IsOnAccessInitialized)
                {
                    this.OnOnAccessStateChanged(OnAccessState.NotInitialized);
                    return false;
                }

                this.OnOnAccessStateChanged(OnAccessState.Initialized);
                return this.IsOnAccessInitialized;
            }
        }

        /// <summary>
        /// Raises NotInitialized after the engine call returns, even if the engine was never
        /// initialized, and from a thread-pool thread; the log handler stays subscribed.
        /// </summary>
        public Task Uninitialize()
        {
            return Task.Run(() =>
            {
                Savapi.Uninitialize();
                this.OnEngineStateChanged(EngineState.NotInitialized);
            });
        }

        /// <summary>
        /// A key-expired engine error maps to KeyExpired. Any other exception, or a run that does
        /// not throw but leaves the engine uninitialized, maps to Unknown.
        /// </summary>
        private async Task<EngineInitializationFailureReason> InitInternal(LicenseInformation license)
        {
            try
            {
                await Task.Run(() =>
                {
                    string licensePath = license.LicensePath;
                    Savapi.LicenseFullPath = licensePath;

                    uint licenseId = license.LicenseId;

                    var protectionCloud = ProtectionCloud.Disabled;
                    EngineReloadHandling loadDriversAutomatically = EngineReloadHandling.ALWAYS_FORCE_RELOAD;

                    string apcProxy = this._options.ApcProxy;

                    Savapi.Initialize(licenseId, protectionCloud, loadDriversAutomatically, apcProxy);

                    Savapi.LogLevel = LoggingLevel.Debug;
                    // Subscribed only after Savapi.Initialize returns without throwing; Dispose is
                    // the place that removes it.
                    Savapi.OnLoggerMessage += this.Savapi_OnLoggerMessage;
                    Savapi.falsePositiveControl.BlackoutRetries = 5;
                    Savapi.falsePositiveControl.BlackoutTimeout = 60;
                });
                
                return this.IsInitialized
                    ? EngineInitializationFailureReason.Success
                    : EngineInitializationFailureReason.Unknown;
            }
            catch (SavapiException ex) when (ex.Code == Status.KeyExpired)
            {
                logger.Error(ex, $"Error initializing AV engine: " + BuildExceptionMessage(ex.Code));
                return EngineInitializationFailureReason.KeyExpired;
            }
            catch (SavapiException ex)
            {
                logger.Error(ex, $"Error initializing AV engine: " + BuildExceptionMessage(ex.Code));
                return EngineInitializationFailureReason.Unknown;
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error initializing AV engine.");
                return EngineInitializationFailureReason.Unknown;
            }
        }

        /// <summary>
        /// Never throws: it returns Success, the engine's status code, or Unknown for non-engine
        /// exceptions.
        /// </summary>
        private static Task<Status> InitializeOnAccessAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    Savapi.InitializeOnAccess();
                    return Status.Success;
                }
                catch (SavapiException ex)
                {
                    logger.Error(ex, $"Couldn't initialize onAccess. Code: {ex.Code}");
                    return ex.Code;
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Couldn't initialize on access due to another reason");
                    return Status.Unknown;
                }
            });
        }
        
        private void Savapi_OnLoggerMessage(object sender, LoggerEventArgs e)
        {
            // Runs on whatever thread the engine raises the event from.
            avLogger.Log(ConvertLogLevel(e.LogLevel), e.LogMessage);
        }

        /// <summary>
        /// Warning and Alert both map to Warn. Any other value throws from inside the logger event
        /// handler.
        /// </summary>
        private static NLog.LogLevel ConvertLogLevel(LoggingLevel level)
        {
            switch (level)
            {
                case LoggingLevel.Debug:
                    return NLog.LogLevel.Debug;
                case LoggingLevel.Info:
                    return NLog.LogLevel.Info;
                case LoggingLevel.Warning:
                    return NLog.LogLevel.Warn;
                case LoggingLevel.Alert:
                    return NLog.LogLevel.Warn;
                case LoggingLevel.Error:
                    return NLog.LogLevel.Error;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }

        /// <summary>
        /// Example: KeyExpired gives "SDK status: KeyExpired. Check the current system time.";
        /// codes other than KeyExpired and FileOpen get only the first sentence.
        /// </summary>
        private static string BuildExceptionMessage(Status code)
        {
            string message = $"SDK status: {code}.";

            switch (code)
            {
                case Status.KeyExpired:
                    message += " Check the current system time.";
                    break;

                case Status.FileOpen:
                    message += " Check the current system time and file access.";
                    break;
            }

            return message;
        }
        
        private void OnEngineStateChanged(EngineState newState)
        {
            // Raised synchronously on the caller's thread, so a slow handler delays the initialize
            // or uninitialize call that raised it.
            this.EngineStateChanged?.Invoke(this, newState);
        }
        
        private void OnEngineInitializationFailed(EngineInitializationFailureReason reason)
        {
            this.EngineInitializationFailed?.Invoke(this, reason);
        }

        private void OnOnAccessStateChanged(OnAccessState onAccessState)
        {
            this.OnAccessStateChanged?.Invoke(this, onAccessState);
        }

        private void OnOnAccessInitializationFailed(Status status)
        {
            // Only OADrivers counts as expected; every other status, including Unknown, gives
            // false.
            var expected = status == Status.OADrivers;
            this.OnAccessInitializationFailed?.Invoke(this, new OnAccessInitializationFailedArgs(expected));
        }

        public void Dispose()
        {
            // Detaches the log handler only; it does not uninitialize the engine, which stays
            // loaded for other instances.
            Savapi.OnLoggerMessage -= this.Savapi_OnLoggerMessage;
        }
    }
}

/*
 * Runs engine installs and repairs through the installer and turns each outcome into a
 * SetupFinished event. Setup and Repair take the same path. The installer result is logged at Info
 * or Error level. Then PublishSetupFinishedEvent derives the success and reboot flags, reads the
 * stored details of the previous installation, stores the new result with the current UTC time,
 * and finally publishes the event. When an exception is thrown on that path, it is logged and
 * reported as ErrorUnknown with the exception attached, rather than rethrown.
 */
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Setup;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.Features.Setup.Mappers;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;
using NLog;
using TelleRen.Persistence.Contracts.Common;

namespace Calvelix.AntivirusService.Features.Setup.Managers
{
    public class SetupManager : ISetupManager
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAntivirusInstaller   _antivirusInstaller;
        private readonly IInstallationResultParser  _installationResultParser;
        private readonly IEventAggregator           _eventAggregator;
        private readonly ITimeProvider              _timeProvider;
        private readonly IEppEngineInstallationDetailsRepository _engineInstallationDetailsRepository;

        public SetupManager(
            IAntivirusInstaller antivirusInstaller,
            IInstallationResultParser installationResultParser,
            IEventAggregator eventAggregator,
            ITimeProvider timeProvider, 
            IEppEngineInstallationDetailsRepository engineInstallationDetailsRepository)
        {
            _antivirusInstaller = antivirusInstaller;
            _installationResultParser = installationResultParser;
            _eventAggregator = eventAggregator;
            _timeProvider = timeProvider;
            _engineInstallationDetailsRepository = engineInstallationDetailsRepository;
        }
        
        /// <summary>
        /// The publish step sits inside the try block. A failure while reading or writing
        /// installation details, or while publishing, also lands in the catch, which then runs the
        /// publish step again with ErrorUnknown. A failure during that second attempt propagates to
        /// the caller.
        /// </summary>
        public async Task Setup(string installerPath, string licensePath)
        {
            try
            {
                var installationResult = await _antivirusInstaller.Install(installerPath, licensePath);

                await PublishSetupFinished(installationResult, SetupReason.Install);
            }
            catch (System.Exception exception)
            {
                _logger.Error(exception, "Error occured during antivirus setup");

                await PublishSetupFinishedEvent(InstallationResult.ErrorUnknown, SetupReason.Install, exception);
            }
        }

        /// <summary>
        /// Same flow as Setup; only the installer call and the SetupReason.Repair tag on the event
        /// differ.
        /// </summary>
        public async Task Repair(string installerPath, string licensePath)
        {
            try
            {
                var installationResult = await _antivirusInstaller.Repair(installerPath, licensePath);

                await PublishSetupFinished(installationResult, SetupReason.Repair);
            }
            catch (System.Exception exception)
            {
                _logger.Error(exception, "Error occured during antivirus repair");

                await PublishSetupFinishedEvent(InstallationResult.ErrorUnknown, SetupReason.Repair, exception);
            }
        }

        private async Task PublishSetupFinished(InstallationResult installationResult, SetupReason setupReason)
        {
            var message = GetResultMessage(installationResult);
            // This check uses IsSuccessResult rather than the metadata switch, so both lists of
            // success values must agree for the log level to match WasSuccess on the event.
            if (IsSuccessResult(installationResult))
            {
                _logger.Info(message);
            }
            else
            {
                _logger.Error(message);
            }

            await PublishSetupFinishedEvent(installationResult, setupReason);
        }

        /// <summary>
        /// exception is null on the normal path and is set only by the catch blocks in Setup and
        /// Repair.
        /// </summary>
        private async Task PublishSetupFinishedEvent(InstallationResult result, SetupReason reason, System.Exception exception = null)
        {
            var (wasSuccess, isRebootNeeded) = GetSetupResultMetadata(result);

            var finishedAt = _timeProvider.NowUtc();
            // This read happens before UpdateEngineInstallationDetails, so the event carries the
            // run before this one. Swapping the two awaits would make the Previous fields repeat
            // the current result.
            var previousInstallationDetails = await _engineInstallationDetailsRepository.GetLastEngineInstallationDetails();

            // A stored exit code that matches no InstallationResult member comes back as
            // ErrorUnknown through the int overload of MapToInstallationResult.
            var setupFinishedEvent = new SetupFinished
            {
                WasSuccess = wasSuccess,
                Result = result,
                FinishedAt = finishedAt,
                IsRebootNeeded = isRebootNeeded,
                Exception = exception,
                PreviousInstallationResult = previousInstallationDetails.InstallationExitCode.MapToInstallationResult(),
                PreviousInstallationFinishedAt = previousInstallationDetails.FinishedAt,
                SetupReason = reason
            };

            // The new details are written before publishing, so when subscribers get the event the
            // repository already holds this run's result and time.
            await UpdateEngineInstallationDetails(result, finishedAt);

            await _eventAggregator.PublishAsync(setupFinishedEvent);
        }

        /// <summary>
        /// SuccessRebootNeeded counts as success but needs a reboot; ErrorRebootNeeded is a failure
        /// that also needs a reboot; an engine that is already installed counts as success; every
        /// other value, including ErrorUnknown, is a failure with no reboot.
        /// </summary>
        private static (bool wasSuccess, bool isRebootNeeded) GetSetupResultMetadata(InstallationResult result)
        {
            switch (result)
            {
                case InstallationResult.Success:
                case InstallationResult.ErrorEppAlreadyInstalled:
                    return (wasSuccess: true, isRebootNeeded: false);

                case InstallationResult.SuccessRebootNeeded:
                    return (wasSuccess: true, isRebootNeeded: true);

                case InstallationResult.ErrorRebootNeeded:
                    return (wasSuccess: false, isRebootNeeded: true);

                default:
                    return (wasSuccess: false, isRebootNeeded: false);
            }
        }

        /// <summary>
        /// The result is stored as its integer value; the next run's PublishSetupFinishedEvent
        /// turns it back into the enum through MapToInstallationResult.
        /// </summary>
        private async Task UpdateEngineInstallationDetails(InstallationResult result, System.DateTime finishedAt)
        {
            await _engineInstallationDetailsRepository.SetEngineInstallationDetails(new EppEngineInstallationDetails
            {
                InstallationExitCode = (int)result,
                FinishedAt = finishedAt
            });
        }

        private string GetResultMessage(InstallationResult result)
        {
            var resultMessage = _installationResultParser.Parse(result);
            return $"EPP installation finished: {resultMessage}";
        }

        /// <summary>
        /// These are the same three values that the metadata switch marks as successful;
        /// ErrorRebootNeeded, ErrorUnknown and every other value are logged as errors.
        /// </summary>
        private static bool IsSuccessResult(InstallationResult result)
        {
            return result is InstallationResult.Success 
                or InstallationResult.ErrorEppAlreadyInstalled 
                or InstallationResult.SuccessRebootNeeded;
        }
    }
}

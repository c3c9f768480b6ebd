/*
 * Checks whether a webcam protection driver can be installed, installs it and publishes every
 * outcome as a WebcamProtectionInstallationFinished event through the event aggregator. Install
 * runs a chain of precondition checks, starts the driver log listener, installs the driver, stores
 * the install time in the privacy settings repository and restarts all webcams, stopping at the
 * first step that fails. Every success and failure path ends in one publishing method, which also
 * records whether any webcam devices exist. GetSetupStatus reads the driver and connection state,
 * and compares the stored install time with the last start time to tell a pending restart from a
 * failed install.
 */
namespace Calvelix.AntivirusService.Features.WebcamProtection.Setup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using TelleRen.DeviceCommunication.Webcam.Management;
    using TelleRen.DeviceCommunication.Webcam.Setup;
    using TelleRen.Persistence.Contracts.WebcamProtection;
    using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
    using Calvelix.AntivirusService.Features.WebcamProtection.Events;
    using Calvelix.AntivirusService.Features.WebcamProtection.Detectors;
    using Calvelix.AntivirusService.Features.WebcamProtection.Logging;
    using Calvelix.AntivirusService.Features.WebcamProtection.Protectors;
    using Calvelix.Messaging;
    using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
    using Calvelix.Utilities.Device;
    using Calvelix.Utilities.OperatingSystem;
    using Calvelix.Utilities.Timing;
    using AntivirusProduct = Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models.AntivirusProduct;
    using ContractAntivirusProduct = Calvelix.AntivirusService.Contracts.WebcamProtection.Models.AntivirusProduct;

    public class WebcamProtectionSetupManager : IWebcamProtectionSetupManager
    {
        private static readonly NLog.ILogger Log = NLog.LogManager.GetCurrentClassLogger();
        private readonly IWebcamDriverSetup webcamDriverSetup;
        private readonly IWebcamDeviceManager webcamDeviceManager;
        private readonly IWebcamAccessProtector webcamAccessProtector;
        private readonly IWebcamDriverInstaller webcamDriverInstaller;
        private readonly IWebcamProtectionDriverLogListener webcamProtectionDriverLogListener;
        private readonly IWebcamInUseDetector webcamInUseDetector;
        private readonly IWindowsVersionProvider windowsVersionProvider;
        private readonly IAntivirusProductsProvider antivirusProductsProvider;
        private readonly IPrivacySettingsRepository privacySettingsRepository;
        private readonly ITimeProvider timeProvider;
        private readonly IDeviceService deviceService;
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Stores each dependency as given; nothing is queried until a public method runs.
        /// </summary>
        public WebcamProtectionSetupManager(
            IWebcamDriverSetup webcamDriverSetup,
            IWebcamDeviceManager webcamDeviceManager,
            IWebcamAccessProtector webcamAccessProtector,
            IWebcamDriverInstaller webcamDriverInstaller,
            IWebcamProtectionDriverLogListener webcamProtectionDriverLogListener,
            IWebcamInUseDetector webcamInUseDetector,
            IWindowsVersionProvider windowsVersionProvider,
            IAntivirusProductsProvider antivirusProductsProvider,
            IPrivacySettingsRepository privacySettingsRepository,
            ITimeProvider timeProvider,
            IDeviceService deviceService,
            IEventAggregator eventAggregator)
        {
            this.webcamDriverSetup = webcamDriverSetup;
            this.webcamDeviceManager = webcamDeviceManager;
            this.webcamAccessProtector = webcamAccessProtector;
            this.webcamDriverInstaller = webcamDriverInstaller;
            this.webcamProtectionDriverLogListener = webcamProtectionDriverLogListener;
            this.webcamInUseDetector = webcamInUseDetector;
            this.windowsVersionProvider = windowsVersionProvider;
            this.antivirusProductsProvider = antivirusProductsProvider;
            this.privacySettingsRepository = privacySettingsRepository;
            this.timeProvider = timeProvider;
            this.deviceService = deviceService;
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Yields one of three results: InstallNeeded when the driver setup reports no
        /// installation, ReadyToBeUsed when the protector can connect, and otherwise
        /// PcRestartNeeded or FailedToInstall, depending on the timestamp comparison below.
        /// </summary>
        public async Task<WebcamProtectionStatus> GetSetupStatus()
        {
            if (!this.webcamDriverSetup.IsInstalled())
            {
                return WebcamProtectionStatus.InstallNeeded;
            }

            if (await this.webcamAccessProtector.IsConnectionAvailable())
            {
                return WebcamProtectionStatus.ReadyToBeUsed;
            }
            else
            {
                return await this.IsOlderSoftwareVersionNewerInstallation()
                    ? WebcamProtectionStatus.PcRestartNeeded
                    : WebcamProtectionStatus.FailedToInstall;
            }
        }

        public async Task Install()
        {
            // Clearing the stored install time first means that an Install call which stops early
            // leaves no time from an earlier run. The timestamp check in GetSetupStatus therefore
            // has no earlier install time to compare against.
            await this.SetLastUpdateTime(null);

            if (!await this.CheckCanProtect())
            {
                return;
            }

            // The driver log listener is started only after all precondition checks pass and
            // before the driver install is attempted.
            this.webcamProtectionDriverLogListener.TryStart();

            if (!await this.TryInstall())
            {
                return;
            }

            // The install time is written only after the driver installs successfully and before
            // the webcams are restarted. A later restart failure therefore keeps this timestamp.
            await this.SetLastUpdateTime(this.timeProvider.NowUtc());

            if (!await this.TryRestartWebcamDevices())
            {
                return;
            }

            // Reached only when every step succeeded; the published status still depends on
            // whether the protector can connect at this moment.
            await this.FireProtectionInstallationFinishedEvent();
        }

        private async Task<bool> CheckCanProtect()
        {
            // The && operator short-circuits, so the checks run in this order and stop at the
            // first one that fails. As a result, a blocked install publishes exactly one failure
            // event, for the earliest failed check.
            return await this.Supports64BitSystemsOnly()
                   && await this.IsSupportedWindowsVersion()
                   && await this.AreSomeProcessesCurrentlyUsingWebcamDevices()
                   && await this.IsProblematicAntivirusNotPresent();
        }

        /// <summary>
        /// Returns true on a 64-bit system; otherwise it publishes an InstallNeeded event with
        /// reason UnsupportedArchitecture and returns false.
        /// </summary>
        private async Task<bool> Supports64BitSystemsOnly()
        {
            if (this.deviceService.Is64Bit())
            {
                return true;
            }

            Log.Warn($"{nameof(this.Supports64BitSystemsOnly)}: Webcam protection couldn't be installed because it's a 32-bit system");

            // The reason reported for a 32-bit system is UnsupportedArchitecture, with the status
            // InstallNeeded.
            await this.FireProtectionInstallationFailedEvent(WebcamProtectionStatus.InstallNeeded, WebcamProtectionInstallationFailureReason.UnsupportedArchitecture);
            return false;
        }

        private async Task<bool> IsSupportedWindowsVersion()
        {
            var windowsVersion = this.windowsVersionProvider.GetVersion();
            // Both parts must hold. For example, Major 10 with Build 17763 passes, while Major 10
            // with Build 16299 fails and publishes UnsupportedOsVersion.
            if (windowsVersion.Major >= 10 && windowsVersion.Build >= 17134)
            {
                return true;
            }

            Log.Warn($"{nameof(this.IsSupportedWindowsVersion)}: Webcam protection couldn't be installed due to incompatible windows version: " + $"Version={windowsVersion.Major}" + $" OSBuild={windowsVersion.Build}");

            await this.FireProtectionInstallationFailedEvent(WebcamProtectionStatus.InstallNeeded, WebcamProtectionInstallationFailureReason.UnsupportedOsVersion);
            return false;
        }

        /// <summary>
        /// Returns true when the detector lists no process. When any process is listed, it returns
        /// false and publishes the process list with reason WebcamIsBeingUsed.
        /// </summary>
        private async Task<bool> AreSomeProcessesCurrentlyUsingWebcamDevices()
        {
            var processesCurrentlyUsingWebcam = this.webcamInUseDetector.GetProcessesCurrentlyUsingWebcam();
            if (!processesCurrentlyUsingWebcam.Any())
            {
                return true;
            }

            Log.Warn($"{nameof(this.AreSomeProcessesCurrentlyUsingWebcamDevices)}: There's at least one process currently using the webcam device.");

            await this.FireProtectionInstallationFailedEvent(processesCurrentlyUsingWebcam);
            return false;
        }

        /// <summary>
        /// Any product the provider returns counts as incompatible; only an empty result lets the
        /// install continue. Otherwise the list is published with reason
        /// OtherAntivirusProductsDetected.
        /// </summary>
        private async Task<bool> IsProblematicAntivirusNotPresent()
        {
            var antivirusProducts = this.antivirusProductsProvider.GetAntivirusProducts();
            if (!antivirusProducts.Any())
            {
                return true;
            }

            Log.Warn($"{nameof(this.IsProblematicAntivirusNotPresent)}: Webcam protection couldn't be installed due to {antivirusProducts.Count} incompatible antivirus product(s) being installed.");

            await this.FireProtectionInstallationFailedEvent(antivirusProducts);
            return false;
        }

        /// <summary>
        /// A false result from the installer is reported as InstallNeeded with reason Unknown.
        /// </summary>
        private async Task<bool> TryInstall()
        {
            if (await this.webcamDriverInstaller.Install())
            {
                return true;
            }

            Log.Warn($"{nameof(this.TryInstall)}: Failed to install the webcam protection driver");

            await this.FireProtectionInstallationFailedEvent(WebcamProtectionStatus.InstallNeeded, WebcamProtectionInstallationFailureReason.Unknown);
            return false;
        }

        /// <summary>
        /// Returns false when restarting all webcams fails. By then the driver is installed and the
        /// install time is stored.
        /// </summary>
        private async Task<bool> TryRestartWebcamDevices()
        {
            if (this.webcamDeviceManager.RestartAllWebcams())
            {
                return true;
            }

            Log.Warn($"{nameof(this.TryRestartWebcamDevices)}: Unable to restart webcam devices");

            // A failed restart is published as a finished event with FailedToInstall and reason
            // None, not as a failure with a reason.
            await this.FireProtectionInstallationFinishedEvent(WebcamProtectionStatus.FailedToInstall);
            return false;
        }

        private async Task FireProtectionInstallationFinishedEvent()
        {
            // Connection availability is checked again here, so a successful install run can still
            // publish FailedToInstall.
            var status = await this.webcamAccessProtector.IsConnectionAvailable()
                ? WebcamProtectionStatus.ReadyToBeUsed
                : WebcamProtectionStatus.FailedToInstall;

            await this.FireProtectionInstallationFinishedEvent(status);
        }

        private Task FireProtectionInstallationFinishedEvent(WebcamProtectionStatus status)
        {
            // Empty arrays rather than nulls are passed for products and processes, so event
            // consumers always receive arrays.
            return this.FireProtectionInstallationFinishedEvent(status, WebcamProtectionInstallationFailureReason.None, Array.Empty<ContractAntivirusProduct>(), Array.Empty<Utilities.SystemProcesses.ProcessDetails>());
        }

        private Task FireProtectionInstallationFailedEvent(WebcamProtectionStatus status, WebcamProtectionInstallationFailureReason reason)
        {
            return this.FireProtectionInstallationFinishedEvent(status, reason, Array.Empty<ContractAntivirusProduct>(), Array.Empty<Utilities.SystemProcesses.ProcessDetails>());
        }

        private Task FireProtectionInstallationFailedEvent(IEnumerable<AntivirusProduct> antivirusProducts)
        {
            // Only Name and PathToExe are copied into the contract type. ToArray evaluates the
            // sequence once, before it is published.
            var incompatibleProducts = antivirusProducts
                .Select(product => new ContractAntivirusProduct { Name = product.Name, PathToExe = product.PathToExe })
                .ToArray();

            return this.FireProtectionInstallationFinishedEvent(WebcamProtectionStatus.InstallNeeded, WebcamProtectionInstallationFailureReason.OtherAntivirusProductsDetected, incompatibleProducts, Array.Empty<Utilities.SystemProcesses.ProcessDetails>());
        }

        private Task FireProtectionInstallationFailedEvent(Utilities.SystemProcesses.ProcessDetails[] problematicProcesses)
        {
            return this.FireProtectionInstallationFinishedEvent(WebcamProtectionStatus.InstallNeeded, WebcamProtectionInstallationFailureReason.WebcamIsBeingUsed, Array.Empty<ContractAntivirusProduct>(), problematicProcesses);
        }

        private async Task FireProtectionInstallationFinishedEvent(WebcamProtectionStatus status, WebcamProtectionInstallationFailureReason reason, ContractAntivirusProduct[] incompatibleProducts, Utilities.SystemProcesses.ProcessDetails[] problematicProcesses)
        {
            // Whether webcam devices exist is read at publish time, so every outcome event,
            // failure or success, carries the current device state.
            var webcamDevicesExist = this.webcamDeviceManager.HasWebcamDevices();
            await this.eventAggregator.PublishAsync(new WebcamProtectionInstallationFinished(status, reason, webcamDevicesExist, incompatibleProducts, problematicProcesses));
        }

        /// <summary>
        /// Returns true only when the software's last start is later than the recorded install
        /// time. GetSetupStatus then reports PcRestartNeeded instead of FailedToInstall for an
        /// installed driver without a connection.
        /// </summary>
        private async Task<bool> IsOlderSoftwareVersionNewerInstallation()
        {
            var lastSoftwareStartTimestamp = this.deviceService.GetLastStartTimeUtc();
            var lastUpdateTimestamp = await this.privacySettingsRepository.GetLastWebcamProtectionInstallTime();

            // For example, a last start at 10:05 against an install time of 09:00 gives true, so
            // GetSetupStatus reports PcRestartNeeded. If the stored time comes back as null, the
            // lifted > comparison gives false, which yields FailedToInstall.
            return lastSoftwareStartTimestamp > lastUpdateTimestamp;
        }

        private async Task SetLastUpdateTime(DateTime? now)
        {
            // Install passes null here to clear the stored time and, after a successful driver
            // install, the current UTC time from the time provider.
            await this.privacySettingsRepository.SetLastWebcamProtectionInstallTime(now);
        }
    }
}

/*
 * Contract for driving antivirus setup. Callers start an install, an update, a repair or an
 * onboarding install. They follow progress through four events that report when the whole setup
 * and each single step start and finish. Progress can also be polled through three flags, the
 * overall SetupState and the status of each step. Update and repair both take a license type and a
 * root-certificate approval flag, while the two install variants take no arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.Models;

namespace Calvelix.Infrastructure.Antivirus.Setup;

public interface IAntivirusSetupProcessManager
{
    event EventHandler<AntivirusSetupFinished> SetupFinished;
    event EventHandler<AntivirusSetupStarted> SetupStarted;
    event EventHandler<AntivirusSetupStepFinished> StepFinished;
    event EventHandler<AntivirusSetupStepStarted> StepStarted;
    bool IsSetupInProgress { get; }
    bool LastSetupFailed { get; }
    bool IsUpdate { get; }

    Task<SetupState> GetSetupState();

    Task<bool> IsSetupRequired();

    bool IsServiceInstallationRequired();

    Task StartInstallProcess();
    Task StartUpdateProcess(LicenseType licenseType, bool isRootCertificateApproved);
    Task StartRepairProcess(LicenseType licenseType, bool isRootCertificateApproved);
    Task StartOnboardingInstallProcess();
    StepStatus GetStepStatus(AntivirusSetupStep step);
    /// <summary>
    /// The list is read-only, so callers cannot add or remove steps through it.
    /// </summary>
    IReadOnlyList<SetupStep> GetSteps();
}

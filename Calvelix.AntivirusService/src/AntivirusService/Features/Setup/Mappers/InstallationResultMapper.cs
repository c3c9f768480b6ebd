/*
 * Converts installation results between the core enum and the setup contract enum, and turns
 * stored integer exit codes back into the core InstallationResult.
 */
using System;
using Calvelix.AntivirusService.Contracts.Setup;
using InstallationResult = TelleRen.Core.Contracts.Setup.InstallationResult;
using SetupInstallationResult = Calvelix.AntivirusService.Contracts.Setup.EngineInstallationResult;

namespace Calvelix.AntivirusService.Features.Setup.Mappers
{
    public static class InstallationResultMapper
    {
        /// <summary>
        /// Each listed member maps to the member of the same name in the contract enum; any
        /// unlisted value becomes ErrorUnknown, so the switch never throws.
        /// </summary>
        public static SetupInstallationResult MapToInstallationResult(this InstallationResult installationResult)
        {
            return installationResult switch
            {
                InstallationResult.Success => SetupInstallationResult.Success,
                InstallationResult.SuccessRebootNeeded => SetupInstallationResult.SuccessRebootNeeded,
                InstallationResult.ErrorUnknown => SetupInstallationResult.ErrorUnknown,
                InstallationResult.ErrorRebootNeeded => SetupInstallationResult.ErrorRebootNeeded,
                InstallationResult.ErrorEppAlreadyInstalled => SetupInstallationResult.ErrorEppAlreadyInstalled,
                InstallationResult.ErrorSystemDoesNotSupportAcs => SetupInstallationResult.ErrorSystemDoesNotSupportAcs,
                InstallationResult.ErrorOutOfDiskSpace => SetupInstallationResult.ErrorOutOfDiskSpace,
                _ => SetupInstallationResult.ErrorUnknown,
            };
        }

        /// <summary>
        /// Enum.IsDefined guards the cast. A stored code that equals a defined member's value is
        /// cast directly, while any other int becomes ErrorUnknown instead of an undefined enum
        /// value.
        /// </summary>
        public static InstallationResult MapToInstallationResult(this int exitCode)
        {
            return Enum.IsDefined(typeof(InstallationResult), exitCode)
                ? (InstallationResult)exitCode
                : InstallationResult.ErrorUnknown;
        }
    }
}

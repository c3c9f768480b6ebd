/*
 * Installs the webcam protection driver by running an external installer executable. Install holds
 * an async lock, has the installer at the configured path checked for a signature, then runs it
 * with a hidden window and the driver INF path in its arguments. Any exception is logged and
 * turned into a false result instead of propagating.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using StringEncryptor;
using Calvelix.AntivirusService.WebcamProtection.Setup.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Installation;
using Calvelix.Utilities.Security;

namespace Calvelix.AntivirusService.WebcamProtection.Setup
{
    public class ExeWebcamDriverInstaller : ProcessInstallerBase, IWebcamDriverInstaller
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly ExeWebcamDriverInstallationOptions m_installOptions;
        /// <summary>
        /// Serializes Install calls on this instance, so two installer processes are not started at
        /// once.
        /// </summary>
        private readonly AsyncLock m_lock = new AsyncLock();

        public ExeWebcamDriverInstaller(ExeWebcamDriverInstallationOptions exeInstallerOptions, ICertificateValidator certificateValidator) : base(certificateValidator)
        {
            m_installOptions = exeInstallerOptions;
        }

        public async Task<bool> Install()
        {
            using (await m_lock.LockAsync())
            {
                try
                {
                    // The signature check runs before any process starts; if it throws, the
                    // installer never runs and Install returns false.
                    EnsureInstallerIsSigned(m_installOptions.InstallerPath);
                    await RunProcessAndEnsureSuccessful(GetProcessStartInfo());
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, StringDecryptor.GetMixedString("OVRp2kmbHwxr7Uph8Sm6ypx9irmF4mywhb+Y43IvgP7Z1+2gC24yOsYWjblb3MWpVOmzhg=="));
                }
            }

            // Reached only after an exception was caught and logged.
            return false;
        }

        private ProcessStartInfo GetProcessStartInfo()
        {
            // The verb and the argument template are decoded at run time, and BuildArguments
            // combines the template with the configured INF path.
            return new ProcessStartInfo(m_installOptions.InstallerPath)
            {
                Verb = StringDecryptor.GetMixedString("F14zLcLbcIqG5qTvD0IoEt1oKmYxIz4r4ftMUZzunYs="),
                Arguments = BuildArguments(StringDecryptor.GetMixedString("F2BVLte/yImmm8JLs9NSCwSWOkTyymUq2kSNNElq7fACZ5bi3wl/ak17hIHMqJNmykt+MPmFB2xtMmzhA/TtfkXYLj8c75SA8n"), m_installOptions.DriverInfPath),
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
        }
    }
}

/*
 * Launches an installer executable only after the certificate validator accepts the file at the
 * configured path, running it elevated with the no-UI argument and awaiting its exit.
 * InstallAntivirus drives the sequence: validate, build the process, start it, wait on a pool
 * thread, then turn a nonzero exit code into a Win32Exception; any exception along the way is
 * logged and rethrown.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using Calvelix.Infrastructure.Antivirus.Setup.Exceptions;
using Calvelix.Utilities.Security;

namespace Calvelix.Infrastructure.Antivirus.Setup.Installation
{
	public class AntivirusInstaller : IAntivirusInstaller
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		private readonly ICertificateValidator _certificateValidator;
		private readonly InstallationOptions _options;

		public AntivirusInstaller(ICertificateValidator certificateValidator, InstallationOptions options)
		{
			_certificateValidator = certificateValidator;
			_options = options;
		}

		public async Task InstallAntivirus()
		{
			try
			{
				// Validation comes first so a rejected file is never started.
				ValidateInstaller();

				var installProcess = CreateInstallProcess();
				installProcess.Start();
				await AsyncWaitForExit(installProcess);

				ThrowIfInstallationFailed(installProcess);
				installProcess = null;
			}
			catch (System.Exception ex)
			{
				Logger.Error(ex, "Calvelix antivirus installation failed");
				throw;
			}
		}

		private void ValidateInstaller()
		{
			if (!_certificateValidator.ValidateFile(_options.InstallerPath))
			{
				throw new InvalidInstallerException("The provided installer is invalid and may be malicious");
			}
		}

		private Process CreateInstallProcess()
		{
			var info = new ProcessStartInfo
			{
				CreateNoWindow = true,
				UseShellExecute = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				Verb = "runas",
				FileName = _options.InstallerPath,
				Arguments = "/exenoui"
			};

			var process = new Process
			{
				StartInfo = info
			};
			return process;
		}

		private static async Task AsyncWaitForExit(Process process)
		{
			// WaitForExit blocks, so it runs on a pool thread to keep the caller free.
			await Task.Run(() => process.WaitForExit());
		}

		private static void ThrowIfInstallationFailed(Process installation)
		{
			if (installation.ExitCode != 0)
			{
				throw new Win32Exception(installation.ExitCode);
			}
		}
	}
}

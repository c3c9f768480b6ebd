/*
 * Decides compatibility on x64 by first requiring Windows 10 or later and then running an external
 * ACS tool whose exit code says whether ACS is supported. The tool is started only after it is
 * found on disk and its certificate validates. The ACS check has three outcomes: true, false, or
 * null when the answer could not be determined.
 */
using System;

using NLog;

using Calvelix.Infrastructure.Antivirus.Compatibility.Models;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Infrastructure.Antivirus.Compatibility.Strategies
{
    public class X64AntivirusCompatibilityCheckerStrategy : IAntivirusCompatibilityCheckerStrategy
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IWindowsVersionProvider _windowsVersionProvider;
        private readonly IProcessStarter _processStarter;
        private readonly IFileSystemService _fileSystemService;
        private readonly ICertificateValidator _certificateValidator;
        private readonly AcsToolOptions _options;

        public X64AntivirusCompatibilityCheckerStrategy(
            IWindowsVersionProvider windowsVersionProvider,
            IProcessStarter processStarter,
            IFileSystemService fileSystemService,
            ICertificateValidator certificateValidator,
            AcsToolOptions options)
        {
            _windowsVersionProvider = windowsVersionProvider;
            _processStarter = processStarter;
            _fileSystemService = fileSystemService;
            _certificateValidator = certificateValidator;
            _options = options;
        }

        public AntivirusCompatibilityStatus GetAntivirusCompatibilityStatus()
        {
            _logger.Info($"Checking antivirus compatibility for x64 architecture");

            if (!_windowsVersionProvider.IsWindows10OrLater())
            {
                return AntivirusCompatibilityStatus.WindowsVersionNotSupported;
            }

            var isAcsSupported = IsAcsSupported();
            // The comparison with false matters here. A null answer (tool missing, certificate
            // invalid, start failed, or an exception) does not block, so the method falls through
            // to Supported. Only an explicit non-zero exit code yields AcsNotSupported.
            if (isAcsSupported == false)
            {
                return AntivirusCompatibilityStatus.AcsNotSupported;
            }

            return AntivirusCompatibilityStatus.Supported;
        }

        /// <summary>
        /// Each failing step logs and returns null instead of throwing, and the catch turns any
        /// exception into null as well, so the caller always gets an answer.
        /// </summary>
        private bool? IsAcsSupported()
        {
            try
            {
                if (!_fileSystemService.FileExists(_options.AcsToolPath))
                {
                    _logger.Warn($"ACS tool is missing at path: '{_options.AcsToolPath}'");
                    return null;
                }

                // Because the certificate is checked before the run, a file at the configured path
                // whose certificate fails validation is never started.
                if (!_certificateValidator.ValidateFile(_options.AcsToolPath))
                {
                    _logger.Warn($"ACS tool certificate validation failed at path '{_options.AcsToolPath}'");
                    return null;
                }

                if (!_processStarter.TryStart(_options.AcsToolPath, out var exitCode))
                {
                    _logger.Warn($"Failed to start ACS tool at path '{_options.AcsToolPath}'");
                    return null;
                }

                // Exit code 0 means supported. For example, exit code 1 gives false and is logged
                // at Info level rather than as a warning.
                var isAcsSupported = exitCode == 0;
                if (!isAcsSupported)
                {
                    _logger.Info($"ACS is not supported. Exit code {exitCode}");
                }

                return isAcsSupported;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to check if ACS is supported");
                return null;
            }
        }
    }
}

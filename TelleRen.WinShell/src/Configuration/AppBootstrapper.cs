/*
 * Builds the shell extension's object graph and applies the stored UI culture. Each bootstrapper
 * instance creates one cached settings repository and shares it with Initialize and with every
 * ContextMenuService it resolves, so the registry is read at most once per value for that
 * instance. Initialize runs first so that resource texts and thread cultures match the saved
 * culture. ResolveContextMenuService then wires a new service for the selected paths, picking
 * debug or production antivirus checks and app paths from the environment provider. No antivirus
 * connection is opened here; a factory is passed on so that each client call opens its own.
 */
using System;
using System.Globalization;
using System.IO;
using NLog;
using TelleRen.WinShell.Constants;
using TelleRen.WinShell.Options;
using TelleRen.WinShell.Repositories;
using TelleRen.WinShell.Resources.Translations;
using TelleRen.WinShell.Services;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Infrastructure.Communication.SignalR.Options;
using Calvelix.Utilities.Environments;

namespace TelleRen.WinShell.Configuration
{
    public class AppBootstrapper
    {
        private static readonly ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly ISettingsRepository _settingsRepository;

        public AppBootstrapper()
        {
            // The cache decorator wraps the registry reader, so repeated GetCulture and
            // GetIsDarkMode calls from the menu, notifier and view model reuse the first read.
            _settingsRepository = new CacheRepositoryDecorator(new RegistrySettingsRepository());
        }

        public void Initialize()
        {
            try
            {
                // The culture is applied to the resource class and to both the current and default
                // thread cultures, so threads started later format and translate the same way. Any
                // failure, including an unknown culture name from the registry, is logged and
                // swallowed, which leaves whatever cultures were already set.
                CultureInfo culture = _settingsRepository.GetCulture();
                _logger.Info($"Initializing: culture {culture.Name}");
                Texts.Culture = culture;
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Win shell initialization failed.");
            }
        }

        public IContextMenuService ResolveContextMenuService(string[] selectedPaths, EnvironmentNameProvider environmentNameProvider)
        {
            // A new service graph is built on every call. CanShowMenu and CreateMenu each call
            // this, so the only thing they share is the settings repository.
            IAntivirusService antivirusService = CreateAntivirusService(environmentNameProvider);

            return new ContextMenuService(_settingsRepository,
                new AntivirusClient(antivirusService, CreateAntivirusClient),
                new TrayNotifier(_settingsRepository),
                new AppLauncher(CreateAppLauncherOptions(environmentNameProvider)),
                selectedPaths);
        }

        /// <summary>
        /// Passed as a factory rather than called here, so each AntivirusClient operation gets its
        /// own connection and disposes it afterwards.
        /// </summary>
        private static AntivirusConnection CreateAntivirusClient()
        {
            var connectionOptions = new ConnectionOptions(Urls.AntivirusServiceUrl);
            var authenticationOptions = new NamedPipeAuthenticationOptions("av-calvelix-authentication-pipe", 3000);
            return new AntivirusConnection(connectionOptions, authenticationOptions, new ClientConnectionAuthenticator());
        }

        private static IAntivirusService CreateAntivirusService(EnvironmentNameProvider environmentNameProvider)
        {
            // In debug the service check always reports running, so only the connection attempt
            // decides availability.
            return environmentNameProvider.IsDebug ? new AntivirusDebugService() : new AntivirusWindowsService("Calvelix Antivirus");
        }

        private static AppLauncherOptions CreateAppLauncherOptions(EnvironmentNameProvider environmentNameProvider)
        {
            // Debug example: base "C:\src\TelleRen.WinShell\bin\" becomes
            // "C:\src\TelleRen\bin\Calvelix.exe". Every ".WinShell" in the path is
            // removed, not only the last.
            string pathToAppExe = environmentNameProvider.IsDebug
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(".WinShell", ""), "Calvelix.exe")
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Calvelix", "Calvelix.exe");
            // AppLauncher also uses this as the process name when it looks for a running instance.
            const string appName = "Calvelix";

            return new AppLauncherOptions(appName, pathToAppExe);
        }
    }
}

using System.ComponentModel;
using System.Windows;
using Autofac;
using Caliburn.Micro;
using Microsoft.Extensions.Configuration;
using TelleRen.AdvancedFeatures.Registration;
using TelleRen.Exclusions.Registration;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Ioc;
using Calvelix.Application.Logging;
using Calvelix.Application.Modules;
using Calvelix.Common.Notifications.BannerNotifications.Registration;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Domain.VPN;
using Calvelix.Features.Referral.Registration;
using Calvelix.Features.Search.Registration;
using Calvelix.Utilities.Configuration;
using Calvelix.Utilities.Environments;
using Calvelix.Vpn.Bypasser.Registration;
using Calvelix.Vpn.Connection.Registration;
using Calvelix.Vpn.KillSwitch.Registration;
using Calvelix.Vpn.ServiceRestart.Registration;

namespace Calvelix
{
    /// <summary>
    /// The app's composition: reads the settings, sets up logging, registers the modules and the
    /// screens, and on startup runs AppStart and shows the shell.
    /// </summary>
    public sealed class AppBootstrapper : AutofacBootstrapper
    {
        private readonly IConfiguration _configuration;

        public AppBootstrapper()
        {
            var environmentNameProvider = new EnvironmentNameProvider();
            _configuration = AppConfigurationBuilder.BuildByConfigurationFiles(environmentNameProvider);
            LoggingConfig.Configure(environmentNameProvider);

            Initialize();
        }

        protected override void ConfigureContainer(ContainerBuilder builder)
        {
            builder.RegisterModule(new DomainModule(_configuration));
            builder.RegisterModule(new ApplicationModule(_configuration));
            builder.RegisterModule(new InfrastructureModule(_configuration));
            builder.RegisterModule(new AntivirusModule(_configuration));

            builder.RegisterConnection(_configuration);
            builder.RegisterKillSwitch();
            builder.RegisterServiceRestart();
            builder.RegisterBypasser();
            builder.RegisterReferral(_configuration);
            builder.RegisterSearch(_configuration);
            builder.RegisterBannerNotifications();
            builder.RegisterExclusions();
            builder.RegisterAdvancedFeatures();

            builder.RegisterType<VpnConnectionManager>()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();

            // One shell: WindowStateEvents listens to the same instance that is shown.
            builder.RegisterType<ShellViewModel>()
                .AsSelf()
                .SingleInstance();
            // Registrations made elsewhere for a view model (a shared one, for example) are kept.
            builder.RegisterAssemblyTypes(typeof(AppBootstrapper).Assembly)
                .Where(type => type.Name.EndsWith("ViewModel") && typeof(INotifyPropertyChanged).IsAssignableFrom(type))
                .AsSelf()
                .PreserveExistingDefaults();
            builder.RegisterType<SpeedTest.SpeedTestLocationFilter>().AsSelf().SingleInstance();
            builder.RegisterType<ViewModelProvider>()
                .As<IViewModelProvider>()
                .SingleInstance();
            // One manager keeps the list of open dialogs, whichever interface it is asked for by.
            builder.RegisterType<CalvelixWindowManager>()
                .As<IWindowManager>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }

        /// <summary>
        /// The shell is always shown, with its stored size, position and maximized state; with
        /// /noShow its view hides itself to the tray.
        /// </summary>
        protected override async void OnStartup(object sender, StartupEventArgs e)
        {
            var appStart = Resolve<AppStart>();
            await appStart.Run();

            var hubConnections = appStart.StartHubConnections();
            var shell = Resolve<ShellViewModel>();
            IDictionary<string, object> windowSettings = await shell.LoadInitialWindowPosition();
            windowSettings[nameof(Window.WindowState)] = shell.InitialWindowState;
            await DisplayRootViewForAsync<ShellViewModel>(windowSettings);
            await hubConnections;
        }
    }
}

/*
 * Autofac module with the app's services and its home and diagnostics view models. Every view
 * model is a singleton, so each dialog reuses one instance, keeps its state between showings and
 * is subscribed to the event aggregator once. DiagnosticsViewModel also gets its UserDetails
 * constructor argument from the command-line argument provider.
 */
using System;
using Autofac;
using Autofac.Core;
using BrivaRia.Diagnostics;
using BrivaRia.Diagnostics.Services;
using BrivaRia.Home.ViewModels;
using BrivaRia.Models;
using BrivaRia.Providers;
using BrivaRia;
using Calvelix.Firewall.Uninstaller;
using Calvelix.Utilities;

namespace BrivaRia.IoC.Modules;

public class UserInterfaceModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // Registers the system clock as an instance so that consumers can depend on TimeProvider.
        builder.RegisterInstance(TimeProvider.System).As<TimeProvider>().SingleInstance();
        builder.RegisterType<ShellViewModel>().SingleInstance();
        // Services registered without SingleInstance get a fresh instance on every resolve. The
        // singleton view models therefore receive theirs once, when they are first created.
        builder.RegisterType<FirewallUninstaller>().As<IFirewallUninstaller>();
        builder.RegisterType<DiagnosticsManager>().As<IDiagnosticsManager>();
        builder.RegisterType<DiagnosticsCustomFilesService>().AsImplementedInterfaces();
        builder.RegisterType<Release>()
            .AsImplementedInterfaces();
        RegisterViewModels(builder);
    }

    private static void RegisterViewModels(ContainerBuilder builder)
    {
        ResolvedParameter? userLoginParameter = GetUserDetailsParameter();

        builder.RegisterType<HomeViewModel>().SingleInstance();
        builder.RegisterType<ResetWarningModalViewModel>().SingleInstance();
        builder.RegisterType<ResetFailureModalViewModel>().SingleInstance();
        builder.RegisterType<DiagnosticsViewModel>().WithParameter(userLoginParameter).SingleInstance();
        builder.RegisterType<DiagnosticsFailureViewModel>().SingleInstance();
        builder.RegisterType<ComputerRestartRequiredViewModel>().SingleInstance();
        builder.RegisterType<DiagnosticsSentWithIdViewModel>().SingleInstance();
    }

    private static ResolvedParameter GetUserDetailsParameter()
    {
        // Matches any constructor parameter of type UserDetails. The value comes from
        // GetUserDetails when DiagnosticsViewModel is created, and because that view model is a
        // singleton, this happens once.
        return new ResolvedParameter((p, c) => p.ParameterType == typeof(UserDetails), (p, c) =>
        {
            ICommandLineArgProvider argProvider = c.Resolve<ICommandLineArgProvider>();
            return argProvider.GetUserDetails();
        });
    }
}

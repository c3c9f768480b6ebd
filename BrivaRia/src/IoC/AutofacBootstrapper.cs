/*
 * Builds the Autofac container that Caliburn.Micro uses to create view models and services, and
 * routes Caliburn's instance requests to it. Configure registers shared services and analytics,
 * lets a subclass add registrations through ConfigureContainer, then builds the container.
 * GetInstance, GetAllInstances and BuildUp all read the built Container, so they work only after
 * Configure has run. A module added during configuration subscribes every resolved IHandle<>
 * implementation to the event aggregator. It unsubscribes that instance when its lifetime scope is
 * disposed, which OnExit brings about by disposing the container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using Caliburn.Micro;
using Calvelix.Infrastructure.Diagnostics.Logging;
using Calvelix.Utilities;
using Calvelix.Utilities.Browsing;
using Calvelix.Utilities.Disposables;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Registration;

namespace BrivaRia.IoC;

public class AutofacBootstrapper : BootstrapperBase
{
    /// <summary>
    /// Passing true makes Caliburn.Micro hook the running WPF Application, and that hook is what
    /// calls OnExit.
    /// </summary>
    public AutofacBootstrapper() : base(true)
    {
    }

    /// <summary>
    /// Stays null until Configure builds the container.
    /// </summary>
    protected IContainer Container { get; private set; } = null!;

    protected sealed override void Configure()
    {
        Release release = new();

        ContainerBuilder? c = new();
        // The window manager, event aggregator and log file manager are single shared instances.
        // The types registered below without SingleInstance get a new instance on every resolve.
        c.RegisterType<WindowManager>().As<IWindowManager>().SingleInstance();
        c.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
        c.RegisterType<LogFileManager>().AsImplementedInterfaces().SingleInstance();

        c.RegisterType<EnvironmentWrapper>().AsImplementedInterfaces();
        c.RegisterType<Providers.CommandLineArgProvider>().AsImplementedInterfaces();
        c.RegisterType<Browser>().AsImplementedInterfaces();
        c.RegisterType<Providers.DiagnosticsAppLocaleProvider>().AsImplementedInterfaces();
        c.RegisterType<ProcessStarter>().AsImplementedInterfaces();

        // SampleRate 0.5 sends about half of error events, and TracesSampleRate 0 turns tracing
        // off. The Dsn is a Sentry endpoint on this machine.
        c.RegisterAppAnalytics()
            .RegisterSentryWithOptions(() => new Calvelix.Utilities.Windows.Analytics.Sentry.Options.SentryAnalyticsOptions
            {
                Dsn = "http://public@localhost:9000/1",
                IsEnabled = true,
                TracesSampleRate = 0,
                SampleRate = 0.5,
                CacheDirectoryPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"Calvelix\EventsCache")
            })
            .RegisterAppCenterWithOptions(() => new Calvelix.Utilities.Windows.Analytics.AppCenter.Options.AppCenterOptions
            {
                AppCenterKey = release.GetStage() == Release.AppBuildStage.Prod
                    ? "<APPCENTER_PROD_KEY>"
                    : "<APPCENTER_DEV_KEY>",
                IsEnabled = true
            });

        c.RegisterType<EnvironmentNameProvider>().AsImplementedInterfaces();

        // Adds the auto-subscription middleware defined below to component activation.
        c.RegisterModule<EventAggregationAutoSubscriptionModule>();

        // Subclass registrations must go in before Build, because a built Autofac container
        // accepts no new registrations.
        ConfigureContainer(c);
        Container = c.Build();
    }

    protected sealed override object GetInstance(Type service, string key)
    {
        // A non-null key selects a named registration. In both branches Autofac throws if no
        // matching component is registered.
        if (key != null)
        {
            return Container.ResolveNamed(key, service);
        }

        return Container.Resolve(service);
    }

    protected sealed override IEnumerable<object> GetAllInstances(Type service)
    {
        // Autofac's implicit collection support returns every registration of the service type, or
        // an empty sequence if there is none. The result is an array of the service type, which
        // casts to IEnumerable<object> for reference types.
        return Container.Resolve(typeof(IEnumerable<>).MakeGenericType(service)) as IEnumerable<object>;
    }

    protected sealed override void BuildUp(object instance)
    {
        // Fills the settable properties of an instance created elsewhere from registered services.
        Container.InjectProperties(instance);
    }

    protected virtual void ConfigureContainer(ContainerBuilder builder)
    {
    }

    protected override void OnExit(object sender, EventArgs e)
    {
        // Disposing the container also runs the unsubscribe actions queued by the module below.
        Container.Dispose();
    }

    /// <summary>
    /// Lets subclasses pull services from the built container.
    /// </summary>
    protected T Resolve<T>() => Container.Resolve<T>();
}

public sealed class EventAggregationAutoSubscriptionModule : Module
{
    /// <summary>
    /// Autofac calls this once for each component registration. The middleware it adds then runs
    /// every time that component is activated.
    /// </summary>
    protected override void AttachToComponentRegistration(IComponentRegistryBuilder registry, IComponentRegistration registration)
    {
        registration.PipelineBuilding += (_, pipeline) =>
            pipeline.Use(PipelinePhase.Activation, MiddlewareInsertionMode.EndOfPhase, (context, next) =>
            {
                // Runs once activation has finished, so each new instance is subscribed once.
                next(context);

                object instance = context.Instance;
                // Null when activation produced no instance. Otherwise it tells whether any
                // implemented interface is a closed IHandle<>.
                bool? isHandlerComponent = instance?.GetType().GetInterfaces().Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IHandle<>));
                // Null counts as not a handler. Null gives true and returns, false gives true and
                // returns, and only true continues.
                if (!isHandlerComponent ?? true)
                {
                    return;
                }

                // The subscription and its cleanup belong to the lifetime scope that performs the
                // resolve.
                ILifetimeScope scope = context.Resolve<ILifetimeScope>();
                IEventAggregator eventAggregator = scope.Resolve<IEventAggregator>();
                // Handlers run on the publisher's thread. The publishers shown here use
                // PublishOnUIThreadAsync, so HandleAsync runs on the UI thread.
                eventAggregator.SubscribeOnPublishedThread(instance!);

                DisposableAction unsubscribeOnDispose = new(() => eventAggregator.Unsubscribe(instance));
                // When that scope is disposed, the instance is unsubscribed and the aggregator
                // stops delivering messages to it.
                scope.Disposer.AddInstanceForDisposal(unsubscribeOnDispose);
            });
    }
}

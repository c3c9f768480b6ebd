using System;
using System.Collections.Generic;
using Autofac;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Analytics.Anonymization;
using Calvelix.Utilities.Windows.Analytics.AppCenter;
using Calvelix.Utilities.Windows.Analytics.AppCenter.Options;
using Calvelix.Utilities.Windows.Analytics.Sentry;
using Calvelix.Utilities.Windows.Analytics.Sentry.Options;
using Microsoft.Extensions.Configuration;

namespace Calvelix.Utilities.Windows.Registration;

/// <summary>
/// RegisterAppAnalytics gives the IAnalyticsLogger and IAnalyticsInitializer that callers
/// resolve; each RegisterAppCenter/RegisterSentry call adds a backend that they hand on to. A
/// backend registered twice is kept once. Options are read when the backend is first built.
/// </summary>
public static class AnalyticsRegistrationExtensions
{
    private const string BackendKey = "AnalyticsBackend";

    public static ContainerBuilder RegisterAppAnalytics(this ContainerBuilder builder)
    {
        // The composites take only backends keyed with BackendKey, and with none registered they
        // get empty lists and do nothing. Being unkeyed, they never include themselves.
        builder
            .Register(c => new CompositeAnalyticsLogger(c.ResolveKeyed<IEnumerable<IAnalyticsLogger>>(BackendKey)))
            .As<IAnalyticsLogger>()
            .SingleInstance();

        builder
            .Register(c => new CompositeAnalyticsInitializer(c.ResolveKeyed<IEnumerable<IAnalyticsInitializer>>(BackendKey)))
            .As<IAnalyticsInitializer>()
            .SingleInstance();

        builder.RegisterType<UserDataRemover>().As<IUserDataRemover>().SingleInstance();

        return builder;
    }

    /// <summary>
    /// Reads the "AppCenterArm64" section on Arm64 and the "AppCenter" section elsewhere.
    /// </summary>
    public static ContainerBuilder RegisterAppCenter(this ContainerBuilder builder, IConfiguration configuration, bool isArm64)
    {
        var section = isArm64 ? AppCenterOptions.ConfigurationSectionForArm64 : AppCenterOptions.ConfigurationSection;

        return builder.RegisterAppCenterWithOptions(() => configuration.CreateOptions<AppCenterOptions>(section));
    }

    public static ContainerBuilder RegisterAppCenterWithOptions(this ContainerBuilder builder, Func<AppCenterOptions> createOptions)
    {
        // IfNotRegistered makes the first registration win: calling again with other options
        // leaves the first options in use.
        builder.Register(_ => createOptions()).AsSelf().SingleInstance().IfNotRegistered(typeof(AppCenterOptions));
        // An IAppCenter registered beforehand by the caller is kept, and this default is skipped.
        builder.RegisterType<AppCenterWrapper>().As<IAppCenter>().SingleInstance().IfNotRegistered(typeof(IAppCenter));

        // One AppCenterManager instance serves both as an initializer backend and as the
        // ICrashReportingConfigurator.
        builder
            .RegisterType<AppCenterManager>()
            .AsSelf()
            .As<ICrashReportingConfigurator>()
            .Keyed<IAnalyticsInitializer>(BackendKey)
            .SingleInstance()
            .IfNotRegistered(typeof(AppCenterManager));

        // AsSelf gives IfNotRegistered a service to test, so a second call does not add a second
        // keyed backend.
        builder
            .RegisterType<AppCenterAnalyticsLogger>()
            .AsSelf()
            .Keyed<IAnalyticsLogger>(BackendKey)
            .SingleInstance()
            .IfNotRegistered(typeof(AppCenterAnalyticsLogger));

        return builder;
    }

    /// <summary>
    /// Reads the "SentryAnalytics" section; events waiting to be sent are cached in
    /// cacheDirectoryPath.
    /// </summary>
    public static ContainerBuilder RegisterSentry(this ContainerBuilder builder, IConfiguration configuration, string cacheDirectoryPath)
    {
        // The record copy replaces any cache folder from configuration with cacheDirectoryPath.
        return builder.RegisterSentryWithOptions(() => configuration.CreateOptions<SentryAnalyticsOptions>(
            SentryAnalyticsOptions.ConfigurationSection,
            o => o with { CacheDirectoryPath = cacheDirectoryPath }));
    }

    public static ContainerBuilder RegisterSentryWithOptions(this ContainerBuilder builder, Func<SentryAnalyticsOptions> createOptions)
    {
        builder.Register(_ => createOptions()).AsSelf().SingleInstance().IfNotRegistered(typeof(SentryAnalyticsOptions));

        builder
            .RegisterType<SentryManager>()
            .AsSelf()
            .Keyed<IAnalyticsInitializer>(BackendKey)
            .SingleInstance()
            .IfNotRegistered(typeof(SentryManager));

        builder
            .RegisterType<SentryAnalyticsLogger>()
            .AsSelf()
            .Keyed<IAnalyticsLogger>(BackendKey)
            .SingleInstance()
            .IfNotRegistered(typeof(SentryAnalyticsLogger));

        // In this class, only Sentry supplies IPerformanceTracer; without RegisterSentry no tracer
        // is registered here.
        builder.RegisterType<SentryPerformanceTracer>().As<IPerformanceTracer>().SingleInstance().IfNotRegistered(typeof(IPerformanceTracer));

        return builder;
    }
}

using Autofac;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Analytics.AppCenter;
using Calvelix.Utilities.Windows.Analytics.Sentry;
using Calvelix.Utilities.Windows.Registration;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace Calvelix.Utilities.Windows.Tests;

public class AnalyticsRegistrationTests
{
    [Fact]
    public void Services_register_each_backend_once_behind_one_logger_and_initializer()
    {
        // Empty keys and both backends disabled: this test checks wiring, not sending.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["AppCenter:AppCenterKey"] = "",
                ["AppCenter:IsEnabled"] = "false",
                ["SentryAnalytics:Dsn"] = "",
                ["SentryAnalytics:IsEnabled"] = "false",
                ["SentryAnalytics:TracesSampleRate"] = "0",
                ["SentryAnalytics:SampleRate"] = "1"
            })
            .Build();
        var builder = new ContainerBuilder();

        // As the VPN client registers it: App Center a second time after Sentry.
        builder.RegisterAppAnalytics()
            .RegisterAppCenter(configuration, isArm64: false)
            .RegisterSentry(configuration, Path.GetTempPath())
            .RegisterAppCenter(configuration, isArm64: false);
        using var container = builder.Build();

        // Initialize must not throw with both backends off.
        container.Resolve<IAnalyticsInitializer>().Initialize();
        // The keyed set holds the backends; the composite is what IAnalyticsLogger resolves to.
        var loggers = container.ResolveKeyed<IEnumerable<IAnalyticsLogger>>("AnalyticsBackend").ToArray();

        Assert.IsType<CompositeAnalyticsLogger>(container.Resolve<IAnalyticsLogger>());
        // App Center appears once, in its first-registration place, though registered twice.
        Assert.Equal([typeof(AppCenterAnalyticsLogger), typeof(SentryAnalyticsLogger)], loggers.Select(l => l.GetType()));
        Assert.IsType<AppCenterManager>(container.Resolve<ICrashReportingConfigurator>());
        using var transaction = container.Resolve<IPerformanceTracer>().Start("vpn-connection", "other-stages");
        // A transaction just started stays open until disposed.
        Assert.False(transaction.IsFinished);
    }
}

using BrivaRia.IoC;
using Calvelix.Utilities.Windows.Analytics;
using Sentry;
using Xunit;

namespace BrivaRia.Tests;

public class AutofacBootstrapperTests
{
    /// <summary>
    /// The start's analytics step (AppBootstrapper.InitializeAnalytics) over the container that
    /// Configure builds; Sentry's cache folder is under a temporary data folder.
    /// </summary>
    [Fact]
    public void The_start_turns_Sentry_on_with_the_bootstrappers_options()
    {
        var data = Directory.CreateTempSubdirectory("brivaria-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        try
        {
            new Bootstrapper().StartAnalytics();

            Assert.True(SentrySdk.IsEnabled);
        }
        finally
        {
            SentrySdk.Close();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Directory.Delete(data, recursive: true);
        }
    }

    private sealed class Bootstrapper : AutofacBootstrapper
    {
        public void StartAnalytics()
        {
            Configure();
            Resolve<IAnalyticsInitializer>().Initialize();
        }
    }
}

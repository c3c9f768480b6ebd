using System.Runtime.CompilerServices;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Windows.Analytics;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using NLog.Config;
using NLog.Targets;
using TelleRen.DeviceCommunication.Webcam.Management;
using TelleRen.DeviceCommunication.Webcam.Setup;
using TelleRen.Setup.Commands;
using TelleRen.Setup.Configuration;
using Xunit;

namespace TelleRen.Setup.Tests;

public class SetupTests
{
    [Fact]
    public async Task Main_runs_the_verbs_in_order_and_stops_at_the_first_failure()
    {
        var memory = CaptureLogs();

        // With no arguments Main returns -1.
        Assert.Equal(-1, await Program.Main(Array.Empty<string>()));

        memory.Logs.Clear();
        // All verbs arrive in one "commands:" argument, separated by spaces, and run left to
        // right.
        var exitCode = await Program.Main(new[] { "commands:--stop-antivirus-service --bogus --start-antivirus-service" });

        Assert.Equal(-1, exitCode);
        // sc.exe is missing here: its failure is logged and the stop verb still completes.
        Assert.Single(memory.Logs, l => l.StartsWith("Exit code received:"));
        Assert.Contains("Command --stop-antivirus-service executed succesfully", memory.Logs);
        Assert.Contains("Execution failed for command: --bogus", memory.Logs);
        // The failure at --bogus ends the run, and -1 is returned.
        Assert.DoesNotContain(memory.Logs, l => l.Contains("--start-antivirus-service executed"));
    }

    [Fact]
    public async Task Webcam_verbs_need_the_driver_inf_and_update_restarts_webcams_only_after_an_update()
    {
        // The path starts out nonexistent so the first verb finds the inf missing.
        var infPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".inf");
        var driverSetup = new FakeDriverSetup();
        var deviceManager = new FakeDeviceManager();
        var analytics = new FakeAnalytics();
        var executor = CreateExecutor(infPath, driverSetup, deviceManager, analytics);

        var missing = await executor.Execute("--install-webcam-protection");
        Assert.Equal("Driver inf file is missing at: " + infPath, Assert.Single(missing.Errors).Message);
        // The missing inf is reported once to analytics, and the driver setup is never called.
        Assert.Single(analytics.Errors);
        Assert.Empty(driverSetup.Calls);

        // An empty file is enough; these verbs only check that the inf exists.
        File.WriteAllText(infPath, "");
        try
        {
            Assert.True((await executor.Execute("--update-webcam-protection")).IsSuccess);
            // With the driver not installed, update neither calls Update nor restarts webcams.
            Assert.Equal(0, deviceManager.Restarts);

            driverSetup.Installed = true;
            Assert.True((await executor.Execute("--update-webcam-protection")).IsSuccess);
            Assert.Equal(1, deviceManager.Restarts);

            Assert.True((await executor.Execute("--install-webcam-protection")).IsSuccess);
            // The first update made no driver call, and install calls Install even though the
            // driver already counts as installed.
            Assert.Equal(new[] { "Update", "Install" }, driverSetup.Calls);
        }
        finally
        {
            File.Delete(infPath);
        }
    }

    private static ICommandExecutor CreateExecutor(string infPath, IWebcamDriverSetup driverSetup,
        IWebcamDeviceManager deviceManager, IAnalyticsLogger analytics)
    {
        // The real executor and the MediatR handlers from the setup assembly run against these
        // fake instances, so the test can inspect what they were asked to do.
        return new ServiceCollection()
            .AddSingleton(new DriverSetupOptions(infPath))
            .AddSingleton(driverSetup)
            .AddSingleton(deviceManager)
            .AddSingleton(analytics)
            .AddSingleton<IFileSystemService, FileSystemService>()
            .AddTransient<ICommandExecutor, CommandExecutor>()
            .AddMediatR(config => config.RegisterServicesFromAssembly(typeof(ContainerConfig).Assembly))
            .BuildServiceProvider()
            .GetRequiredService<ICommandExecutor>();
    }

    private static MemoryTarget CaptureLogs()
    {
        // Running the static constructor first keeps any logging setup in Program from replacing
        // the in-memory configuration later.
        RuntimeHelpers.RunClassConstructor(typeof(Program).TypeHandle);
        var memory = new MemoryTarget { Layout = "${message}" };
        var config = new LoggingConfiguration();
        config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, memory));
        LogManager.Configuration = config;
        return memory;
    }

    private sealed class FakeDriverSetup : IWebcamDriverSetup
    {
        public bool Installed { get; set; }

        public List<string> Calls { get; } = new();

        public bool IsInstalled() => Installed;

        public bool Install() => Record("Install");

        public bool Update() => Record("Update");

        public bool Uninstall() => Record("Uninstall");

        public void AddToRegistries() => Record("AddToRegistries");

        public void RemoveFromRegistries() => Record("RemoveFromRegistries");

        private bool Record(string call)
        {
            Calls.Add(call);
            // Every fake driver call succeeds, so results depend only on the executor's own
            // checks.
            return true;
        }
    }

    private sealed class FakeDeviceManager : IWebcamDeviceManager
    {
        public int Restarts { get; private set; }

        /// <summary>
        /// Webcams are always present, so a restart depends only on whether an update happened.
        /// </summary>
        public bool HasWebcamDevices() => true;

        public bool RestartAllWebcams()
        {
            Restarts++;
            return true;
        }
    }

    private sealed class FakeAnalytics : IAnalyticsLogger
    {
        public List<Exception> Errors { get; } = new();

        public void Event(string eventName) { }

        public void Event(string eventName, IDictionary<string, string> properties) { }

        public void Error(Exception exception) => Errors.Add(exception);

        public void Error(Exception exception, IDictionary<string, string> properties) => Errors.Add(exception);

        public Task Flush() => Task.CompletedTask;
    }
}

using System;
using System.Linq;
using System.Runtime.CompilerServices;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace TelleRen.Uninstaller.Tests;

public class ProgramTests
{
    [Fact]
    public void Main_needs_the_licence_then_prepares_Security_Center_before_running_the_installer()
    {
        RuntimeHelpers.RunClassConstructor(typeof(Program).TypeHandle);
        var memory = new MemoryTarget { Layout = "${message}" };
        var config = new LoggingConfiguration();
        config.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, memory));
        LogManager.Configuration = config;

        // Without an argument Main gives up before it touches Security Center.
        Program.Main(Array.Empty<string>());
        Assert.Contains("Could not uninstall Calvelix Antivirus.", memory.Logs);
        Assert.DoesNotContain("Updating SecurityCenter before uninstall.", memory.Logs);

        memory.Logs.Clear();
        // With an argument, the failing WSC step is logged but the installer is still attempted.
        Program.Main(new[] { "12345" });
        var logs = memory.Logs.ToList();
        int wsc = logs.IndexOf("Updating SecurityCenter before uninstall.");
        int wscFailed = logs.IndexOf("Could not process WSC.");
        int installer = logs.FindIndex(l => l.StartsWith("Starting TelleRenInstaller.exe"));
        // The order is checked by index, and the full log is printed if the check fails.
        Assert.True(wsc >= 0 && wsc < wscFailed && wscFailed < installer, string.Join(Environment.NewLine, logs));
        Assert.Contains("Could not start TelleRenInstaller.exe.", logs);
    }
}

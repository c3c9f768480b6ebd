using System.Reflection;
using System.Runtime.CompilerServices;
using NLog;
using NLog.Config;
using NLog.Targets;
using TelleRen.WebcamProtection.Installer.CommandHandlers;
using Xunit;

namespace TelleRen.WebcamProtection.Installer.Tests;

public class ProgramTests
{
    /// <summary>
    /// Program is non-public, so it is looked up by its full name.
    /// </summary>
    private static readonly Type ProgramType =
        typeof(InstallCommandHandler).Assembly.GetType("TelleRen.WebcamProtection.Installer.Program")!;

    [Fact]
    public void Main_needs_a_known_command_and_the_inf_path()
    {
        var memory = CaptureLogs();

        // Exactly two arguments are needed; the argument count is checked before the command name.
        Assert.Equal(-1, RunMain());
        Assert.Equal(-1, RunMain("install"));
        Assert.Equal(-1, RunMain("repair", "valvotor.inf"));

        // The log text is matched exactly as Program writes it.
        Assert.Contains(memory.Logs, l => l.Contains("Expected to received 2 arguments but received 0"));
        Assert.Contains(memory.Logs, l => l.Contains("Expected to received 2 arguments but received 1"));
        Assert.Contains(memory.Logs, l => l.Contains("Invalid command 'repair'"));
    }

    [Fact]
    public void Each_command_goes_to_its_handler_which_stops_at_a_missing_inf_or_the_Windows_driver_call()
    {
        var memory = CaptureLogs();
        var infPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".inf");

        // The command name matches regardless of case, and the missing inf is reported before any
        // driver call.
        Assert.Equal(-1, RunMain("INSTALL", infPath));
        Assert.Contains(memory.Logs, l => l.StartsWith("Installation failed") && l.Contains("Driver inf file is missing at: " + infPath));

        // An empty file passes the existence check, so the handlers go on to the driver calls.
        File.WriteAllText(infPath, "");
        try
        {
            memory.Logs.Clear();
            Assert.Equal(-1, RunMain("install", infPath));
            Assert.Equal(-1, RunMain("Update", infPath));
            Assert.Equal(-1, RunMain("uninstall", infPath));

            // Here the driver setup, the driver lookup and the registry are not there.
            Assert.Contains(memory.Logs, l => l.StartsWith("Installation failed") && !l.Contains("missing at"));
            Assert.Contains(memory.Logs, l => l.StartsWith("Update failed"));
            Assert.Contains(memory.Logs, l => l.StartsWith("Uninstallation failed"));
        }
        finally
        {
            File.Delete(infPath);
        }
    }

    private static int RunMain(params string[] args)
    {
        var main = ProgramType.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        return (int)main.Invoke(null, new object[] { args })!;
    }

    private static MemoryTarget CaptureLogs()
    {
        RuntimeHelpers.RunClassConstructor(ProgramType.TypeHandle);
        // The exception is part of the layout because the handlers' failure detail, such as the
        // missing inf path, is carried in the exception.
        var memory = new MemoryTarget { Layout = "${message} ${exception}" };
        var config = new LoggingConfiguration();
        config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, memory));
        LogManager.Configuration = config;
        return memory;
    }
}

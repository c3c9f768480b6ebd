using System.Reflection;
using System.Runtime.CompilerServices;
using NLog;
using NLog.Config;
using NLog.Targets;
using TelleRen.Remediation;
using Xunit;

namespace TelleRen.Remediation.Tests;

public class ProgramTests
{
    /// <summary>
    /// Program sits in the global namespace and its members are non-public static, so they are
    /// reached by name through reflection.
    /// </summary>
    private static readonly Type ProgramType = typeof(WscCommand).Assembly.GetType("Program")!;

    [Fact]
    public void The_command_keyword_and_exactly_one_known_word_give_the_command()
    {
        // The keyword and the command word match in either order and regardless of case.
        Assert.Equal(WscCommand.Update, GetCommand("command", "Update"));
        Assert.Equal(WscCommand.Enable, GetCommand("ENABLE", "Command"));

        // Empty input or a missing keyword throws ArgumentException, an unknown word
        // KeyNotFoundException, and two known words InvalidOperationException.
        Assert.Throws<ArgumentException>(() => GetCommand());
        Assert.Throws<ArgumentException>(() => GetCommand("enable"));
        Assert.Throws<KeyNotFoundException>(() => GetCommand("command", "repair"));
        Assert.Throws<InvalidOperationException>(() => GetCommand("command", "enable", "disable"));
    }

    [Fact]
    public void Hub_verbs_go_to_the_service_connection_and_launch_starts_the_app_when_it_is_not_running()
    {
        // Running the static constructor now means any logging setup in Program happens before the
        // in-memory configuration is installed, not after it.
        RuntimeHelpers.RunClassConstructor(ProgramType.TypeHandle);
        var memory = new MemoryTarget { Layout = "${message}" };
        var config = new LoggingConfiguration();
        config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Trace, memory));
        LogManager.Configuration = config;

        // No service answers here: the failure is only logged.
        RunMain("command", "disable");
        Assert.Contains("service hub connection creating proxy for DiagnosticHub", memory.Logs);
        Assert.Contains(memory.Logs, l => l.Contains("failed to authenticate service connection"));

        memory.Logs.Clear();
        RunMain("command", "launch");
        // Launch does not go through the hub connection.
        Assert.DoesNotContain(memory.Logs, l => l.Contains("DiagnosticHub"));
        Assert.Contains(memory.Logs, l => l.Contains("WscController.exe"));
    }

    private static WscCommand GetCommand(params string[] args)
    {
        try
        {
            return (WscCommand)Invoke("GetCommand", args)!;
        }
        catch (TargetInvocationException exception)
        {
            // Reflection wraps thrown exceptions, so the inner one is rethrown for Assert.Throws
            // to see its real type.
            throw exception.InnerException!;
        }
    }

    private static void RunMain(params string[] args) => Invoke("Main", args);

    private static object? Invoke(string method, string[] args) =>
        ProgramType.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { args });
}

using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Calvelix.SplitTunnel.Adapter.Tests;

public class ProgramTests
{
    [Fact]
    public void Enable_arguments_are_parsed_into_addresses_app_lists_and_reverse_flag()
    {
        // Reflection reaches the private static parser, so renaming it breaks this test only at
        // run time.
        var parse = typeof(Program).GetMethod("ValidateEnableSplitTunnelArguments", BindingFlags.NonPublic | BindingFlags.Static)!;

        // The argument order is verb, main adapter IP, tunnel IP, split apps, whitelisted apps,
        // then optional REVERSE. App lists are split on ';'.
        var parsed = (EnableSplitTunnelArguments)parse.Invoke(null,
            new object[] { new[] { "enable", "192.168.1.10", "10.8.0.2", "a.exe;b.exe", "c.exe", "REVERSE" } })!;

        Assert.Equal("192.168.1.10", parsed.IpAddresses.MainAdapterIpAddress.Ipv4);
        Assert.Equal("10.8.0.2", parsed.IpAddresses.TunnelAdapterIpAddress.Ipv4);
        Assert.Equal(new[] { "a.exe", "b.exe" }, parsed.ApplicationsLists.SplitAppsApplicationInfo.Select(a => a.Path));
        Assert.Equal(new[] { "c.exe" }, parsed.ApplicationsLists.WhitelistedAppsApplicationInfo.Select(a => a.Path));
        Assert.True(parsed.IsReverse);
    }

    [Fact]
    public void Main_checks_arguments_before_calling_the_driver()
    {
        // An unknown verb or an invalid address throws instead of returning an exit code.
        Assert.Throws<ArgumentException>(() => Program.Main(new[] { "toggle" }));
        Assert.Throws<ArgumentException>(() => Program.Main(new[] { "enable", "x", "10.8.0.2", "a.exe", "b.exe" }));
        // A numeric first argument is not rejected by throwing; it returns -1.
        Assert.Equal(-1, Program.Main(new[] { "5" }));
        // Without REVERSE, enable still succeeds.
        Assert.Equal(0, Program.Main(new[] { "enable", "192.168.1.10", "10.8.0.2", "a.exe", "b.exe" }));
        Assert.Equal(0, Program.Main(new[] { "disable" }));
    }
}

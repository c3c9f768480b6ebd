using System;
using Xunit;

namespace SplitTunnel.Tests;

public class ProgramTests
{
    [Fact]
    public void Main_checks_arguments_before_calling_the_driver()
    {
        Assert.Throws<ArgumentException>(() => Program.Main(Array.Empty<string>()));
        Assert.Throws<ArgumentException>(() => Program.Main(new[] { "enable", "10.0.0.1" }));
        Assert.Throws<ArgumentException>(() => Program.Main(new[] { "enable", "10.0.0.1", "not-an-ip", "a.exe", "b.exe" }));
        // A number that names no action parses and is turned down with -1.
        Assert.Equal(-1, Program.Main(new[] { "7" }));
        // A valid action goes through the driver's control library (here its stand-in) and returns 0.
        Assert.Equal(0, Program.Main(new[] { "enable", "10.0.0.1", "10.8.0.2", "a.exe;b.exe", "c.exe", "reverse" }));
        Assert.Equal(0, Program.Main(new[] { "disable" }));
    }
}

using BrivaRia.Managers.Reset;
using Xunit;

namespace BrivaRia.Managers.Tests;

/// <summary>
/// The reset's service shutdown: the code page call runs a program that exists, and the service is
/// stopped next (ServiceController, a Windows call: off Windows it answers PlatformNotSupportedException,
/// which the kill fallback does not take).
/// </summary>
public sealed class ServiceShutdownTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("brivaria-chcp-").FullName;
    private readonly string? _path = Environment.GetEnvironmentVariable("PATH");

    [Fact]
    public void ServiceShutdown_RunsTheCodePageProgram_ThenStopsTheService()
    {
        var chcp = Path.Combine(_folder, "chcp");
        File.WriteAllText(chcp, "#!/bin/sh\nexit 0\n");
        File.SetUnixFileMode(chcp, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", _folder + Path.PathSeparator + _path);

        Assert.Throws<PlatformNotSupportedException>(() => new ServiceManager().ServiceShutdown("Calvelix Service"));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", _path);
        Directory.Delete(_folder, true);
    }
}

using BrivaRia.Managers.Diagnostics;
using BrivaRia.Managers.Diagnostics.Processing;
using BrivaRia.Managers.Network;
using Xunit;

namespace BrivaRia.Managers.Tests;

/// <summary>
/// The network tools of the reset and of the diagnostics: a tool missing on the machine (netsh,
/// wmic and pktmon are Windows programs, missing here) is logged, and the others still run.
/// </summary>
public sealed class NetworkToolsTests
{
    [Fact]
    public void NetworkTools_AMissingToolIsLogged_AndTheOthersStillRun()
    {
        var factory = new ProcessOutputLogsProviderFactory();

        new NetworkManager(factory).ResetNetwork();
        var internetInfo = new InternetManager(factory).GetInternetInfo();

        Assert.Contains("NetshIpShowRoutev4.log", internetInfo);
        Assert.Contains("RoutePrint.log", internetInfo);
    }
}

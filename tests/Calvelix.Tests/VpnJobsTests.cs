using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Calvelix.Domain.Application;
using Calvelix.Products.Vpn.VpnDashboard.ConnectionMetrics.ViewModels;
using Calvelix.ServiceContracts.VpnConnection.Events;

namespace Calvelix.Tests;

/// <summary>
/// The VPN dashboard's pause countdown reads its format from the app's settings, as the app's
/// infrastructure module builds TimeFormatOptions from them; its protocol label takes a
/// post-quantum change that comes before it has read the protocol.
/// </summary>
public class VpnJobsTests
{
    [Fact]
    public void PauseCountdownAndDateFormatsFromTheSettingsFormatTheirValues()
    {
        var settings = JsonDocument.Parse(File.ReadAllText(SettingsPath())).RootElement;
        var options = new TimeFormatOptions(settings.GetProperty("StandardTimeFormat").GetString()!,
            settings.GetProperty("12HourTimeFormat").GetString()!, "yyyy-MM-dd");

        Assert.Equal("01:02:05", TimeSpan.FromSeconds(3725).ToString(options.HourMinutesSecondsTimeFormat, CultureInfo.InvariantCulture));
        Assert.Equal("03/05/2024", new DateTime(2024, 3, 5).ToString(options.MonthDayYearDateFormat, CultureInfo.InvariantCulture));
    }

    [Fact]
    public async Task A_post_quantum_change_before_the_protocol_is_read_leaves_the_protocol_unset()
    {
        var protocol = new SelectedProtocolViewModel(null!, null!, null!, null!, null!);

        await protocol.HandleAsync(new PostQuantumStateChanged { IsPostQuantumSecureEnabled = true }, default);

        Assert.Null(protocol.SelectedProtocol);
    }

    private static string SettingsPath([CallerFilePath] string path = "") =>
        Path.Combine(Path.GetDirectoryName(path)!, "..", "..", "Calvelix", "calvelix.settings.release.json");
}

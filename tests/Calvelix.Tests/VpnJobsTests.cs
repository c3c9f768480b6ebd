using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Calvelix.Domain.Application;

namespace Calvelix.Tests;

/// <summary>
/// The VPN dashboard's pause countdown reads its format from the app's settings, as the app's
/// infrastructure module builds TimeFormatOptions from them.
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

    private static string SettingsPath([CallerFilePath] string path = "") =>
        Path.Combine(Path.GetDirectoryName(path)!, "..", "..", "Calvelix", "calvelix.settings.release.json");
}

using Caliburn.Micro;
using Calvelix.Application.Languages;
using NSubstitute;

namespace Calvelix.Tests;

public class FormattedTextsTests
{
    [Fact]
    public void The_pause_title_shows_the_countdown_the_dashboard_puts_into_it()
    {
        // As VpnDashboardViewModel: the title is taken once, and each countdown update fills it.
        var title = new Translator(Substitute.For<IEventAggregator>()).GetTranslation("Vpn_Dashboard_PausedFor");

        title.TranslateWithArgs("01:02:05");

        Assert.Contains("01:02:05", title.Text);
    }
}

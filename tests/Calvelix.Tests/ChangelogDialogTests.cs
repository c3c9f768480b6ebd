using Caliburn.Micro;
using Calvelix.Common.Updates.Managers;
using Calvelix.Dialogs.ChangeLog;
using Calvelix.Dialogs.ChangeLog.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities.AppVersion.Models;
using NSubstitute;

namespace Calvelix.Tests;

/// <summary>
/// The update dialog splits the changelog it is given into an introduction and bullet entries.
/// </summary>
public class ChangelogDialogTests
{
    [Fact]
    public void A_changelog_of_only_a_line_break_gives_an_empty_list_without_an_introduction()
    {
        var dialog = new ChangelogDialogViewModel(
            new ChangelogDialogModel { Version = "2.1.0", Changelog = "\n", ReleaseStage = default },
            Substitute.For<IEventAggregator>(),
            Substitute.For<IAnalyticsController>(),
            Substitute.For<IAppUpdateManager>());

        Assert.Empty(dialog.Changelog);
        Assert.Null(dialog.Introduction);
    }
}

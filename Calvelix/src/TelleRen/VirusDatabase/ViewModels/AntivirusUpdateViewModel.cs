/*
 * Screen that shows the update button and has a back action. GoBackToSettings publishes a
 * ShowVirusDatabaseAndCloudProtectMessage with ShouldShow set to false, which asks listeners to
 * hide that view and return to settings.
 */
using Caliburn.Micro;
using TelleRen.Settings.ViewModels;
using TelleRen.VirusDatabase.Messages;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using System.Threading.Tasks;

namespace TelleRen.VirusDatabase.ViewModels;

public class AntivirusUpdateViewModel :
    AppScreen
{
    public AntivirusUpdateViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        UpdateButtonViewModel updateButton)
        : base(eventAggregator, analyticsController)
    {
        UpdateButton = updateButton;
    }

    public UpdateButtonViewModel UpdateButton { get; }

    public async Task GoBackToSettings()
    {
        await PublishMessageSilently(new ShowVirusDatabaseAndCloudProtectMessage { ShouldShow = false });
    }
}

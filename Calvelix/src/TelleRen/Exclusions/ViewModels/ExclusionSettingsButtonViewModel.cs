/*
 * Supplies the status text shown on the exclusions settings button: the None text when there are
 * no exclusions, otherwise a count. When the screen opens, and on each scan or web exclusion added
 * or removed event, it asks the exclusion client for the total count and replaces
 * StatusTranslation. OpenExclusionsSettings navigates to the exclusion settings screen.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using Translations = Calvelix.Application.Resources.Texts;

namespace TelleRen.Exclusions.ViewModels;

public class ExclusionSettingsButtonViewModel : AppScreen, IHandle<WebExclusionAdded>, IHandle<WebExclusionRemoved>,
    IHandle<ScanExclusionsAdded>, IHandle<ScanExclusionRemoved>
{
    private readonly IAppNavigator _appNavigator;
    private readonly IExclusionClient _exclusionClient;
    private readonly ITranslation _noneTranslation;
    /// <summary>
    /// Stays null until ScreenOpened or one of the handlers assigns it.
    /// </summary>
    private ITranslation _statusTranslation = null!;

    public ExclusionSettingsButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IExclusionClient exclusionClient, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _exclusionClient = exclusionClient;
        _appNavigator = appNavigator;

        // The None text is built once here and reused; the count text is built fresh for each
        // count.
        _noneTranslation = GetTranslation(nameof(Translations.None));
    }

    public ITranslation StatusTranslation
    {
        get => _statusTranslation;
        set => Set(ref _statusTranslation, value);
    }

    public async Task HandleAsync(ScanExclusionRemoved message, CancellationToken cancellationToken)
    {
        StatusTranslation = await GetStatusTranslation();
    }

    public async Task HandleAsync(ScanExclusionsAdded message, CancellationToken cancellationToken)
    {
        StatusTranslation = await GetStatusTranslation();
    }

    public async Task HandleAsync(WebExclusionAdded message, CancellationToken cancellationToken)
    {
        StatusTranslation = await GetStatusTranslation();
    }

    public async Task HandleAsync(WebExclusionRemoved message, CancellationToken cancellationToken)
    {
        StatusTranslation = await GetStatusTranslation();
    }

    public async Task OpenExclusionsSettings()
    {
        await _appNavigator.OpenScreen<ExclusionSettingsViewModel>();
    }

    internal override async Task ScreenOpened()
    {
        StatusTranslation = await GetStatusTranslation();
    }

    private async Task<ITranslation> GetStatusTranslation()
    {
        // A failed count read yields 0, so the button then shows None. A count of 3 yields the
        // ItemsInExclusions text with 3 passed as its argument.
        var exclusionsAmount = (await _exclusionClient.GetAllExclusionsCount()).GetValueOrDefault(0);

        return exclusionsAmount == 0
            ? _noneTranslation
            : GetTranslation(nameof(Translations.ExclusionSettings_ItemsInExclusions), exclusionsAmount);
    }
}

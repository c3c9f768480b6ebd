using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;

namespace Calvelix.Common.NavigationScreens.ViewModels;

/// <summary>
/// Frames a screen with its header (title, back and exit buttons) and footer (action buttons). The
/// framed screen is activated and deactivated with the frame.
/// </summary>
public class NavigationScreenViewModel : Conductor<Screen>
{
    private readonly IAppNavigator _appNavigator;
    private readonly IAnalyticsController _analyticsController;
    private readonly NavigationScreenModel _model;

    public NavigationScreenViewModel(IAppNavigator appNavigator, IAnalyticsController analyticsController, NavigationScreenModel model)
    {
        _appNavigator = appNavigator;
        _analyticsController = analyticsController;
        _model = model;
    }

    public Screen Content => _model.Content;

    public NavigationScreenHeaderModel? Header => _model.Header;

    public NavigationScreenFooterModel? Footer => _model.Footer;

    public NavigationScreenType ScreenType => _model.ScreenType;

    public NavigationScreenExitType ExitType => _model.ExitType;

    public bool IsBackButtonVisible => _model.IsBackButtonVisible;

    public bool IsHeaderVisible => Header != null;

    public bool IsFooterVisible => Footer != null;

    public bool IsCloseButtonVisible => ExitType == NavigationScreenExitType.Close;

    public bool IsMinimizeButtonVisible => ExitType == NavigationScreenExitType.Minimize;

    /// <summary>
    /// Null when the footer, the action or its translation is missing.
    /// </summary>
    public string? PrimaryActionText => Footer?.PrimaryAction?.Text?.Text;

    public string? SecondaryActionText => Footer?.SecondaryAction?.Text?.Text;

    public string? TertiaryActionText => Footer?.TertiaryAction?.Text?.Text;

    /// <summary>
    /// Goes back within the current router, while Close and Minimize leave the router.
    /// </summary>
    public Task GoBack() => _appNavigator.GoToPreviousScreen();

    /// <summary>
    /// Leaves the screen's router; closing from the header also sends the header's close analytics.
    /// </summary>
    public Task Close()
    {
        if (Header?.CloseAnalyticsModel is { } analytics)
        {
            // Not awaited, so leaving the router does not wait on the analytics call.
            _analyticsController.TriggerButtonClickEvent(analytics.Action, analytics.Label).Forget();
        }

        return _appNavigator.GoToPreviousRouter();
    }

    /// <summary>
    /// Same navigation as Close, but without the close analytics.
    /// </summary>
    public Task Minimize() => _appNavigator.GoToPreviousRouter();

    public Task ExecutePrimaryAction() => Execute(Footer?.PrimaryAction);

    public Task ExecuteSecondaryAction() => Execute(Footer?.SecondaryAction);

    public Task ExecuteTertiaryAction() => Execute(Footer?.TertiaryAction);

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Activated after the frame itself, which makes it the conductor's active item, so it is
        // deactivated along with the frame.
        await ActivateItemAsync(Content, cancellationToken);
    }

    /// <summary>
    /// A missing action completes at once. Exceptions from the action itself reach the caller.
    /// </summary>
    private static Task Execute((ITranslation Text, Func<Task> Action)? action) =>
        action?.Action() ?? Task.CompletedTask;
}

/*
 * Handles a request to hide the application window. When the background-service warning is
 * disabled in dialog settings, the window is hidden at once. Otherwise a
 * BackgroundServiceRunningViewModel dialog is shown, and hiding happens only through its OK
 * callback. Hiding publishes AppHidden and sends a "Window"/"Hide" analytics event without
 * awaiting either.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Shutdown.Events;
using Calvelix.Common.Shutdown.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Dialogs.BackgroundServices;
using Calvelix.Utilities;

namespace Calvelix.Common.Shutdown.Managers;

public class ApplicationHideProcessManager : IHandle<ApplicationHideRequested>
{
    private readonly IDialogSettingsRepository _dialogSettingsRepository;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IAnalyticsController _analyticsController;
    private readonly IAppService _appService;
    private readonly IEventAggregator _eventAggregator;

    public ApplicationHideProcessManager(IDialogSettingsRepository dialogSettingsRepository,
        IDialogNotifier dialogNotifier,
        IAnalyticsController analyticsController,
        IAppService appService,
        IEventAggregator eventAggregator)
    {
        _dialogSettingsRepository = dialogSettingsRepository;
        _dialogNotifier = dialogNotifier;
        _analyticsController = analyticsController;
        _appService = appService;
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(ApplicationHideRequested message, CancellationToken cancellationToken)
    {
        if (await _dialogSettingsRepository.GetIsBackgroundServiceWarningDisabled())
        {
            Hide();
            return;
        }

        // The dialog receives Hide as its OK action, so the window stays visible unless the dialog
        // invokes it.
        Action onOk = Hide;
        await _dialogNotifier.Show<BackgroundServiceRunningViewModel>(ProductType.General, onOk);
    }

    private void Hide()
    {
        // The window is hidden first. The event and analytics calls are fire-and-forget through
        // Forget, so the handler does not wait for subscribers or for the analytics call.
        _appService.Hide();
        _eventAggregator.PublishOnUIThreadAsync(new AppHidden()).Forget();
        _analyticsController.TriggerEvent("Window", "Hide").Forget();
    }
}

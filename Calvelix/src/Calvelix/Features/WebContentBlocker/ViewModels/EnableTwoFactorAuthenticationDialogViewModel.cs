/*
 * Shows a dialog that sends the user to account settings to turn on two-factor authentication. It
 * logs analytics for the screen view, the close click and the link click. Opening the link
 * publishes a ShowBrowserMessage on the UI thread for the aggregator's handlers and leaves the
 * dialog open.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;
using System.Threading.Tasks;
using Calvelix.Common.Analytics;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class EnableTwoFactorAuthenticationDialogViewModel : DialogViewModel
{
    private const string DialogName = "web_content_blocker_enable_2fa";
    
    public EnableTwoFactorAuthenticationDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
        OpenAccountLinkCommand = new AsyncRelayCommand(OpenAccountLink);
    }

    public AsyncRelayCommand OpenAccountLinkCommand { get; }

    /// <summary>
    /// Logs the close click without waiting for that task, then runs the base close, so analytics
    /// does not hold up closing.
    /// </summary>
    public override Func<Task> CloseAction =>
        async () =>
        {
            AnalyticsController.TriggerButtonClickEvent(DialogName, "close").Forget();
            await base.CloseAction();
        };

    /// <summary>
    /// Any two instances of this type compare equal because only the runtime type is checked.
    /// GetDialogHashCode hashes that same type, so equal dialogs share a hash code.
    /// </summary>
    protected override bool EqualsDialog(object obj)
    {
        return typeof(EnableTwoFactorAuthenticationDialogViewModel) == obj.GetType();
    }

    protected override int GetDialogHashCode()
    {
        return typeof(EnableTwoFactorAuthenticationDialogViewModel).GetHashCode();
    }

    internal override async Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent(DialogName).Forget();
        await base.ActivateAsync();
    }

    private async Task OpenAccountLink()
    {
        AnalyticsController.TriggerButtonClickEvent(DialogName, "account_settings").Forget();
        await EventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.WebContentBlocker2Fa));
    }
}

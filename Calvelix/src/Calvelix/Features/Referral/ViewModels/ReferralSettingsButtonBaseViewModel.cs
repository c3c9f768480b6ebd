/*
 * Common base for the settings referral buttons. It owns a visibility property and a command that
 * calls the subclass's ShowReferralSettings, and it offers a shared dialog for users who cannot
 * refer. Subclasses decide when IsVisible changes and what the command opens.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Utilities;

namespace Calvelix.Features.Referral.ViewModels;

[Localizable(false)]
public abstract class ReferralSettingsButtonBaseViewModel : AppScreen
{
    private readonly IUserNotifier _userNotifier;
    private readonly IReferralAnalyticsController _referralAnalyticsController;

    protected ReferralSettingsButtonBaseViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IUserNotifier userNotifier,
        IReferralAnalyticsController referralAnalyticsController)
        : base(eventAggregator, analyticsController)
    {
        _userNotifier = userNotifier;
        _referralAnalyticsController = referralAnalyticsController;

        // Starts at false and is registered in the screen's Disposable collection.
        IsVisible = new ReactivePropertySlim<bool>().AddTo(Disposable);
        // The command delegates to the abstract method, so each subclass supplies the click
        // behaviour.
        ShowReferralSettingsCommand = new AsyncRelayCommand(ShowReferralSettings);
    }

    public IAsyncRelayCommand ShowReferralSettingsCommand { get; }
    public IReactiveProperty<bool> IsVisible { get; }

    protected abstract Task ShowReferralSettings();

    /// <summary>
    /// Uses the general ShowDialog with no product type, and the unavailable-dialog analytics are
    /// sent only after that call returns.
    /// </summary>
    protected async Task ShowNotAllowedToReferDialog()
    {
        await _userNotifier.ShowDialog(new DialogModel
        {
            Type = DialogIconType.Info,
            MainText = Texts.Referral_ModalDialog_HeaderText_Unavailable,
            Description = Texts.Referral_ModalDialog_DescriptionText_Unavailable,
            PrimaryAction = (Texts.OkScreen_ButtonText_GotIt, () => { })
        });

        _referralAnalyticsController.SendReferralUnavailableDialogViewedAnalytics().Forget();
    }
}

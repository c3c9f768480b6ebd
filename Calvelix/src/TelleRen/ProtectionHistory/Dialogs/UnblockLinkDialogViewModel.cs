/*
 * Dialog offering to unblock a link. The Unblock command closes the dialog, then asks the
 * exclusion client to add a domain-type web exclusion for the URL. The confirmation toast is shown
 * only in the success continuation. Cancel just closes.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.ProtectionHistory.Dialogs;

public class UnblockLinkDialogViewModel : DialogViewModel
{
    private readonly IToastNotificationService _toastNotificationService;
    private readonly IExclusionClient _exclusionClient;
    private readonly string _url;

    public UnblockLinkDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IToastNotificationService toastNotificationService, IExclusionClient exclusionClient, string url) : base(eventAggregator, analyticsController)
    {
        _toastNotificationService = toastNotificationService;

        // Cancel only closes the dialog and sends no exclusion request.
        CancelCommand = new AsyncRelayCommand(async () => await TryCloseAsync());
        UnblockCommand = new AsyncRelayCommand(Unblock);

        _exclusionClient = exclusionClient;
        _url = url;
    }

    public IAsyncRelayCommand UnblockCommand { get; set; }
    public IAsyncRelayCommand CancelCommand { get; }

    /// <summary>
    /// Two dialogs are equal only if both are this type and hold the same URL; the injected
    /// services are not compared.
    /// </summary>
    protected override bool EqualsDialog(object obj)
    {
        return obj is UnblockLinkDialogViewModel unblockLinkDialogViewModel && unblockLinkDialogViewModel._url == _url;
    }

    protected override int GetDialogHashCode()
    {
        // Including the type keeps the hash inputs apart from UnblockWebsiteDialogViewModel, which
        // hashes the same URL with its own type.
        return HashCode.Combine(typeof(UnblockLinkDialogViewModel), _url);
    }

    private async Task Unblock()
    {
        // Closing comes first, so the dialog is gone before the exclusion result is known. A
        // failed request leaves no toast and nothing else here reports it.
        await TryCloseAsync();
        // The URL goes in as a Domain exclusion; the toast runs inside the OnSuccessAsync
        // continuation.
        await _exclusionClient.AddWebExclusion(_url, WebExclusionType.Domain)
            .OnSuccessAsync(async () =>
            {
                await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(
                    new TextNotificationModel("Antivirus_ProtectionHistory_DownloadBlocked_Toast_LinkUnblocked"));
            });
    }
}

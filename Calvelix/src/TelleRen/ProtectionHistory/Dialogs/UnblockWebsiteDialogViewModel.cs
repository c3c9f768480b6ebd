/*
 * Dialog offering to unblock a website. Unblock closes the dialog, then sends Domain-type web
 * exclusion requests for the URL. It sends one request when IsAppliedToAllSubdomains is false and
 * two chained requests when it is true. The confirmation toast is shown only after the chain
 * succeeds. Equality and hashing depend on the type and URL, not on the subdomain flag.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Utilities;
using FluentResults.Extensions;

namespace TelleRen.ProtectionHistory.Dialogs;

public class UnblockWebsiteDialogViewModel : DialogViewModel
{
    private readonly IToastNotificationService _toastNotificationService;
    private readonly string _url;
    private readonly IExclusionClient _exclusionClient;

    public UnblockWebsiteDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IToastNotificationService toastNotificationService,
        IExclusionClient exclusionClient, string url) : base(eventAggregator, analyticsController)
    {
        _url = url;
        _exclusionClient = exclusionClient;
        _toastNotificationService = toastNotificationService;

        CancelCommand = new AsyncRelayCommand(async () => await TryCloseAsync());
        UnblockCommand = new AsyncRelayCommand(Unblock);
    }

    public IAsyncRelayCommand UnblockCommand { get; set; }
    public IAsyncRelayCommand CancelCommand { get; }

    /// <summary>
    /// Read only by Unblock, after the dialog has closed, to choose how many exclusion requests to
    /// send.
    /// </summary>
    public bool IsAppliedToAllSubdomains { get; set; }

    protected override bool EqualsDialog(object obj)
    {
        // The subdomain flag is not compared, so two dialogs for one URL are equal whatever their
        // checkbox states.
        return obj is UnblockWebsiteDialogViewModel warningMessageDialogViewModel && warningMessageDialogViewModel._url == _url;
    }

    protected override int GetDialogHashCode()
    {
        return HashCode.Combine(typeof(UnblockWebsiteDialogViewModel), _url);
    }

    private async Task Unblock()
    {
        // The dialog closes before any request, so failures surface only as a missing toast.
        await TryCloseAsync();

        // With the flag off, a single Domain exclusion request is sent.
        if (!IsAppliedToAllSubdomains)
        {
            await _exclusionClient.AddWebExclusion(_url, WebExclusionType.Domain)
                .OnSuccessAsync(async () =>
                {
                    await NotifyExclusionAdded();
                });
            // The return keeps this path from also running the chained requests below.
            return;
        }

        // With the flag on, Bind runs the same Domain request a second time only if the first
        // succeeded. The toast follows only if both succeed.
        await _exclusionClient.AddWebExclusion(_url, WebExclusionType.Domain)
            .Bind(() => _exclusionClient.AddWebExclusion(_url, WebExclusionType.Domain))
            .OnSuccessAsync(async () =>
            {
                await NotifyExclusionAdded();
            });
    }

    /// <summary>
    /// Shared by both branches, so the toast text is the same whichever path added the exclusion.
    /// </summary>
    private async Task NotifyExclusionAdded()
    {
        await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(
            new TextNotificationModel("Antivirus_ProtectionHistory_WebsiteBlocked_Toast_WebsiteUnblocked"));
    }
}

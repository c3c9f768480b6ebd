/*
 * Dialog view model for sharing a referral message on Discord. The constructor builds display text
 * from the localized share text and the context link. The copy command sends an analytics event as
 * its pre-execute action, then copies the plain message to the clipboard, closes the dialog and
 * shows a copy toast. Dialog equality and hashing depend only on the type, so any two instances
 * count as the same dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using NLog;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Commands;
using Calvelix.Common.Commands.Extensions;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Models;
using Calvelix.Infrastructure.Peripherals;
using Calvelix.ToastNotifications;

namespace Calvelix.Features.Referral.ViewModels;

[Localizable(false)]
public class ReferralShareOnDiscordDialogViewModel : DialogViewModel
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly ICopyToastNotificationService _copyToastNotificationService;
    private readonly IClipboard _clipboard;
    private readonly IReferralAnalyticsController _referralAnalyticsController;
    /// <summary>
    /// Supplies the link, reward and opening origin used for the message and the analytics.
    /// </summary>
    private readonly ReferralShareOnDiscordDialogContext _context;

    public ReferralShareOnDiscordDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ICopyToastNotificationService copyToastNotificationService,
        IClipboard clipboard,
        IReferralAnalyticsController referralAnalyticsController,
        ReferralShareOnDiscordDialogContext context)
        : base(eventAggregator, analyticsController)
    {
        _copyToastNotificationService = copyToastNotificationService;
        _clipboard = clipboard;
        _referralAnalyticsController = referralAnalyticsController;
        _context = context;

        HyperLinkText = GetMessageToShareWithHyperLink(_context.Link);

        CopyMessageCommand = new AsyncRelayPipelineCommand(CopyMessageAndClose)
            .WithPreExecuteAction(SendDiscordCopyMessageClickedEvent);

        LinkCommands = Array.Empty<IAsyncRelayCommand>();
    }

    public IAsyncRelayCommand CopyMessageCommand { get; }

    public IEnumerable<IAsyncRelayCommand> LinkCommands { get; }

    public string HyperLinkText { get; }

    /// <summary>
    /// Calls GetType on obj, so obj must not be null; any instance of this exact type compares
    /// equal.
    /// </summary>
    protected override bool EqualsDialog(object obj) => typeof(ReferralShareOnDiscordDialogViewModel) == obj.GetType();

    protected override int GetDialogHashCode() => typeof(ReferralShareOnDiscordDialogViewModel).GetHashCode();

    /// <summary>
    /// The clipboard is written before closing and the toast is shown after. An exception at any
    /// step skips the rest and is logged, not rethrown.
    /// </summary>
    private async Task CopyMessageAndClose()
    {
        try
        {
            var message = GetMessageToShare(_context.Link);
            _clipboard.SetText(message);
            await TryCloseAsync();
            await _copyToastNotificationService.ShowInActive();
        }
        catch (Exception exception)
        {
            _logger.Error(exception);
        }
    }

    private Task SendDiscordCopyMessageClickedEvent()
    {
        _referralAnalyticsController.SendDiscordCopyMessageClickedAnalytics(_context.Reward, _context.OpenedVia);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The tripled braces emit literal braces around the link: share text "Join" and link "abc"
    /// give "Join {abc}".
    /// </summary>
    private string GetMessageToShareWithHyperLink(string link) => $"{GetMessage()} {{{link}}}";

    /// <summary>
    /// The plain variant copied to the clipboard; the same example gives "Join abc".
    /// </summary>
    private string GetMessageToShare(string link) => $"{GetMessage()} {link}";

    /// <summary>
    /// Looked up on each call using Texts.Culture rather than cached.
    /// </summary>
    private string GetMessage() => Texts.ResourceManager.GetString("Referral_ShareOnSocials_Text", Texts.Culture);
}

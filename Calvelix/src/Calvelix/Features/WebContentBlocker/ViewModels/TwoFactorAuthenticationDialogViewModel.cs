/*
 * Collects a six-digit two-factor code and passes it on as a TwoFactorAuthenticationCodeSubmitted
 * event, tagged with the mapped request purpose. Verify checks the length locally. A wrong length,
 * or an incoming TwoFactorAuthenticationInvalidCode message, sets IsCodeValid to false for the
 * view. Closing publishes TwoFactorAuthenticationCanceled before the base close runs.
 */
using System;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Features.WebContentBlocker.Events;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;
using Calvelix.Common.Analytics;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class TwoFactorAuthenticationDialogViewModel : DialogViewModel, IHandle<TwoFactorAuthenticationInvalidCode>
{
    private const string DialogName = "web_content_blocker_2fa";
    
    private const int ValidCodeLength = 6;
    /// <summary>
    /// The code starts empty and IsCodeValid starts true, so no failure is flagged before the first
    /// Verify.
    /// </summary>
    private string _code = "";
    private bool _isCodeValid = true;
    private readonly TwoFactorAuthenticationRequestPurpose _purpose;

    public TwoFactorAuthenticationDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        TwoFactorAuthenticationRequestPurpose purpose) : base(eventAggregator, analyticsController)
    {
        _purpose = purpose;
        VerifyCommand = new AsyncRelayCommand(Verify);
    }

    public static int MaxCodeLength => ValidCodeLength;

    public string Code
    {
        get => _code;
        set
        {
            // Input containing any non-digit is dropped and the old code is kept. An empty string
            // passes because All is true on an empty sequence, so the box can be cleared.
            // char.IsDigit accepts any Unicode decimal digit. Length is not limited here, only
            // checked in Verify.
            if (value.All(char.IsDigit))
            {
                Set(ref _code, value);
            }
        }
    }

    public override Func<Task> CloseAction =>
        async () =>
        {
            AnalyticsController.TriggerButtonClickEvent(DialogName, "close").Forget();
            // The cancel event is published and awaited before the base close, so its handlers run
            // before the dialog closes.
            await EventAggregator.PublishOnCurrentThreadAsync(new TwoFactorAuthenticationCanceled());
            await base.CloseAction();
        };

    public bool IsCodeValid
    {
        get => _isCodeValid;
        set => Set(ref _isCodeValid, value);
    }

    public AsyncRelayCommand VerifyCommand { get; }

    public Task HandleAsync(TwoFactorAuthenticationInvalidCode message, CancellationToken cancellationToken)
    {
        IsCodeValid = false;
        return Task.CompletedTask;
    }

    protected override bool EqualsDialog(object obj)
    {
        return typeof(TwoFactorAuthenticationDialogViewModel) == obj.GetType();
    }

    protected override int GetDialogHashCode()
    {
        return typeof(TwoFactorAuthenticationDialogViewModel).GetHashCode();
    }

    internal override async Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent(DialogName).Forget();
        await base.ActivateAsync();
    }

    private async Task Verify()
    {
        // Example: "12345" has length 5, so IsCodeValid becomes false and no analytics or submit
        // event is sent; "123456" goes on to be submitted.
        if (Code.Length != ValidCodeLength)
        {
            IsCodeValid = false;
            return;
        }

        AnalyticsController.TriggerButtonClickEvent(DialogName, "verify").Forget();
        await EventAggregator.PublishOnCurrentThreadAsync(new TwoFactorAuthenticationCodeSubmitted
        {
            Code = Code,
            Purpose = TwoFactorAuthenticationRequestPurposeMapper.ToInternal(_purpose)
        });
    }
}

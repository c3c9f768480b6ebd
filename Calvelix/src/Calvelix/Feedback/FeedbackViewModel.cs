/*
 * View model for the feedback dialog, which collects a satisfaction score, a free-text answer and
 * a contact opt-in. It reports one outcome to the feedback domain object each time the dialog is
 * shown. Submit sends an answer, Postpone defers it, and any other close rejects it with whatever
 * score and contact choice were set. One flag ties these together: Submit and Postpone set it
 * before closing so the close override does not also send a rejection, and activation clears it
 * again.
 */
using System;
using System.Threading.Tasks;

using Caliburn.Micro;

using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Feedback;

public class FeedbackViewModel : DialogScreen
{
    private readonly Domain.Feedback.Feedback _feedback;
    private bool _allowContact;
    private bool _sentFeedback;
    private int? _currentSatisfaction;
    private string _answer;
    private DateTime? _postponedUntil;

    public FeedbackViewModel(
        Domain.Feedback.Feedback feedback,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        DateTime? postponedUntil)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _feedback = feedback;
        _postponedUntil = postponedUntil;
    }

    public int? CurrentSatisfaction
    {
        get => _currentSatisfaction;
        set => Set(ref _currentSatisfaction, value);
    }

    public string Answer
    {
        get => _answer;
        set => Set(ref _answer, value);
    }

    public bool AllowContact
    {
        get => _allowContact;
        set => Set(ref _allowContact, value);
    }

    public DateTime? PostponedUntil
    {
        get => _postponedUntil;
        set => Set(ref _postponedUntil, value);
    }

    public Action CloseAction => async () => await TryCloseAsync();

    public delegate FeedbackViewModel Factory(Domain.Feedback.Feedback feedback, DateTime? postponedUntil);

    public void SelectSatisfaction(int satisfaction)
    {
        CurrentSatisfaction = satisfaction;
    }

    public void ToggleAllowContact()
    {
        AllowContact = !AllowContact;
    }

    public async Task Submit()
    {
        _sentFeedback = true;
        await TryCloseAsync();
        await DialogManager.LegacyShowSuccess();
        // Expects a score to have been chosen through SelectSatisfaction, since Value is read from
        // the nullable score.
        await _feedback.AnswerSlug(FeedbackSlug.Feedback, CurrentSatisfaction.Value, AllowContact, Answer);
    }

    public async Task Postpone()
    {
        _sentFeedback = true;
        await TryCloseAsync();
        await _feedback.PostponeFeedback();
    }

    /// <summary>
    /// The base close runs first. Only a close that no submit or postpone has flagged reaches the
    /// rejection, and it sets the flag so that a second close reports nothing more.
    /// </summary>
    public override async Task TryCloseAsync(bool? dialogResult = null)
    {
        await base.TryCloseAsync(dialogResult);

        if (_sentFeedback)
        {
            return;
        }

        _sentFeedback = true;
        await _feedback.RejectSlug(FeedbackSlug.Feedback, CurrentSatisfaction, AllowContact);
    }

    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();
        // Cleared on every activation so a reused instance reports again the next time it is
        // shown.
        _sentFeedback = false;
    }
}

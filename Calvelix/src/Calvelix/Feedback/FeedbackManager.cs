/*
 * Shows a feedback dialog to a logged-in user, at most once per feedback kind per login. Login
 * sets a flag and starts a timer whose callback asks the feedback domain object for a pending
 * slug. Logout clears the flag, forgets the shown kinds and stops the timer. The login flag and
 * the shown-kinds list are the state shared between the handlers and the timer callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;

using Calvelix.Dialogs;

using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Feedback;

namespace Calvelix.Feedback;

public class FeedbackManager : IHandle<UserLoggedIn>, IHandle<UserLoggedOut>
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly Domain.Feedback.Feedback _feedback;
    private readonly TimeSpan _feedbackCheckInterval;
    private readonly ITimerObsolete _feedbackTimer;
    /// <summary>
    /// Kinds already shown in this login session; cleared on logout so they can appear again after
    /// the next login.
    /// </summary>
    private readonly List<FeedbackSlug> _alreadyShownFeedbackTypes = new();
    private bool _isUserLoggedIn;

    public FeedbackManager(
        Domain.Feedback.Feedback feedback,
        ITimerObsolete feedbackTimer,
        ILegacyDialogManager dialogManager,
        TimeSpan feedbackCheckInterval)
    {
        _feedback = feedback;
        _feedbackTimer = feedbackTimer;
        _dialogManager = dialogManager;
        _feedbackCheckInterval = feedbackCheckInterval;
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        _isUserLoggedIn = true;
        _feedbackTimer.Start(_feedbackCheckInterval, CheckForRequiredFeedback, false);

        return Task.CompletedTask;
    }

    public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        _isUserLoggedIn = false;
        _alreadyShownFeedbackTypes.Clear();
        _feedbackTimer.Stop();
        return Task.CompletedTask;
    }

    private async Task CheckForRequiredFeedback()
    {
        var feedbackSlug = await _feedback.GetSlug();

        // The login flag is checked after the await, so a logout that lands while the slug is
        // being fetched suppresses the dialog.
        if (!feedbackSlug.HasValue || _alreadyShownFeedbackTypes.Contains(feedbackSlug.Value)
                                   || !_isUserLoggedIn)
        {
            return;
        }
        _alreadyShownFeedbackTypes.Add(feedbackSlug.Value);

        // Only the Feedback slug opens a dialog; any other slug is still recorded as shown above
        // and produces nothing.
        switch (feedbackSlug.Value)
        {
            case FeedbackSlug.Feedback:
                await _dialogManager.LegacyShowFeedback(_feedback, (await _feedback.ReturnFirstOrDefaultUnansweredFeedback())?.PostponedUntil);
                break;
        }
    }
}

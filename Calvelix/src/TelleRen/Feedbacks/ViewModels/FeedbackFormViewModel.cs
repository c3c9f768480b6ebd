/*
 * Antivirus survey dialog that builds one SatisfactionLevel for each answer of the how-safe
 * question, and the user must select one before Submit proceeds. Submit closes the dialog and then
 * sends the chosen level and the free-text Answer to the survey service. Reject closes it and
 * reports the survey as rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Feedbacks.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Dialogs;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Infrastructure.Antivirus.Survey;

namespace TelleRen.Feedbacks.ViewModels;

public class FeedbackFormViewModel : DialogScreen
{
    private readonly IAntivirusRateSurveyService _surveyService;
    private readonly AntivirusSurvey _survey;

    private string _answer;
    /// <summary>
    /// Starts true so no error shows before the first check.
    /// </summary>
    private bool _isAnswerValid = true;

    public FeedbackFormViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        IAntivirusRateSurveyService surveyService,
        AntivirusSurvey survey
    ) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _surveyService = surveyService;
        _survey = survey;

        SatisfactionLevels = _survey.HowSafeDoYouFeelQuestion.Answers
            .Select(a => new SatisfactionLevel(a.Id, a.Answer)).ToArray();
    }

    public IReadOnlyCollection<SatisfactionLevel> SatisfactionLevels { get; }

    public Action RejectAction => async () => await Reject();

    public string Answer
    {
        get => _answer;
        set => Set(ref _answer, value);
    }

    public bool IsAnswerValid
    {
        get => _isAnswerValid;
        set => Set(ref _isAnswerValid, value);
    }

    /// <summary>
    /// Revalidates on each check, so the error clears once a level is selected.
    /// </summary>
    public void OnChecked()
    {
        ValidateAnswer();
    }

    public async Task Submit()
    {
        ValidateAnswer();

        if (!IsAnswerValid)
        {
            return;
        }

        // The dialog closes before anything is sent, so a failing submit happens after it is gone.
        await TryCloseAsync();
        await SendSelectedSatisfaction();
        await SendUserAnswer();
    }

    public async Task Reject()
    {
        await TryCloseAsync();
        await _surveyService.RejectSurvey(_survey.Id);
    }

    /// <summary>
    /// Any two instances of this type compare equal and hash alike, whatever survey they hold.
    /// </summary>
    public override bool Equals(object obj) => GetType() == obj?.GetType();

    public override int GetHashCode() => GetType().GetHashCode();

    private void ValidateAnswer()
    {
        IsAnswerValid = SatisfactionLevels.Any(a => a.IsSelected);
    }

    private async Task SendSelectedSatisfaction()
    {
        // Submit has just checked that a level is selected; if several are, the earliest in answer
        // order is sent.
        var selectedLevel = SatisfactionLevels.First(a => a.IsSelected);
        await _surveyService.SubmitAnswer(_survey.Id, _survey.HowSafeDoYouFeelQuestion.Id, selectedLevel.Id, selectedLevel.Value);
    }

    private async Task SendUserAnswer()
    {
        // We always have only one answer for the second question
        await _surveyService.SubmitAnswer(_survey.Id, _survey.CanYouTellUsWhyQuestion.Id, _survey.CanYouTellUsWhyQuestion.Answers[0].Id, Answer);
    }
}

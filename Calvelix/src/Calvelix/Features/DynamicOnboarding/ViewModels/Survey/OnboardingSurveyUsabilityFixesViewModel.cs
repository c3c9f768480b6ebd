/*
 * Walks the user through an onboarding survey one question at a time, holding the survey object
 * passed in and a running CurrentQuestionNumber. ActivateAsync shows the first question, or
 * completes the survey at once if it has none. HandleAnswerClicked only records the selection.
 * ShowNextScreenCommand writes the answer into the survey and reports it to analytics, then either
 * completes the survey through the survey service or advances to the next question.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Survey;

public class OnboardingSurveyUsabilityFixesViewModel : AppScreen
{
    private readonly OnboardingSurvey _survey;
    private readonly IDynamicOnboardingSurveyService _dynamicOnboardingSurveyService;

    private OnboardingQuestion _currentQuestion;
    private OnboardingAnswer _selectedAnswer;
    private int _totalQuestionCount;
    private int _currentQuestionNumber;

    public OnboardingSurveyUsabilityFixesViewModel(OnboardingSurvey survey,
        IDynamicOnboardingSurveyService dynamicOnboardingSurveyService,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
        _dynamicOnboardingSurveyService = dynamicOnboardingSurveyService;
        _survey = survey;

        // The predicate is false while ShowNextScreen is running. The null-conditional covers a
        // query made before this property is assigned.
        ShowNextScreenCommand = new AsyncRelayCommand(ShowNextScreen, () => ShowNextScreenCommand?.IsRunning == false);
    }

    public OnboardingQuestion CurrentQuestion
    {
        get => _currentQuestion;
        set => Set(ref _currentQuestion, value);
    }

    public int TotalQuestionCount
    {
        get => _totalQuestionCount;
        set => Set(ref _totalQuestionCount, value);
    }

    public int CurrentQuestionNumber
    {
        get => _currentQuestionNumber;
        set => Set(ref _currentQuestionNumber, value);
    }

    public OnboardingAnswer SelectedAnswer
    {
        get => _selectedAnswer;
        set => Set(ref _selectedAnswer, value);
    }

    public AsyncRelayCommand ShowNextScreenCommand { get; }

    public void HandleAnswerClicked(OnboardingAnswer answer)
    {
        SelectedAnswer = answer;
    }

    internal override async Task ActivateAsync()
    {
        var question = _survey.Questions.FirstOrDefault();

        // With no questions the survey is completed, but execution continues: TotalQuestionCount
        // becomes 0 and SetQuestion(null) changes nothing.
        if (question is null)
        {
            await _dynamicOnboardingSurveyService.Complete(_survey);
        }

        TotalQuestionCount = _survey.Questions.Count;
        SetQuestion(question);
    }

    private async Task ShowNextScreen()
    {
        // A null SelectedAnswer records the question with a null answer id, and the analytics
        // label becomes skip.
        _survey.AnswerQuestion(CurrentQuestion.Id, SelectedAnswer?.Id);
        SendAnalyticsEvent(CurrentQuestion, SelectedAnswer);

        if (_survey.IsAnswered)
        {
            await _dynamicOnboardingSurveyService.Complete(_survey);
        }
        else
        {
            SetNextQuestion();
        }
    }

    private void SendAnalyticsEvent(OnboardingQuestion question, OnboardingAnswer answer)
    {
        var answerSlug = answer is null ? "skip" : answer.Slug;
        var eventData = new EventData
        {
            Action = question.Slug,
            Label = answerSlug
        };
        AnalyticsController.TriggerOnboardingEvent(eventData).Forget();
    }

    private void SetNextQuestion()
    {
        var question = _survey.Questions.NextOf(CurrentQuestion);
        SetQuestion(question);
    }

    private void SetQuestion(OnboardingQuestion question)
    {
        // A null question leaves the counter, question and selection unchanged.
        if (question is null)
        {
            return;
        }

        // The counter starts at 0, so the first question shown is number 1. With three questions
        // it reads 1, 2, 3 as each one is set.
        CurrentQuestionNumber++;
        CurrentQuestion = question;
        SelectedAnswer = null;
    }
}

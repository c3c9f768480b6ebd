/*
 * Keeps a local record of survey answers and rejections in front of another survey service, so
 * that work the inner service did not accept can be resent later. Rejections and answers are saved
 * to the repository before the inner call. They are marked submitted and saved again only when the
 * inner call returns true. GetSurvey uses the stored record to resend pending work and to hide a
 * survey the user has already dealt with.
 */
using Calvelix.Domain.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public class AntivirusRateSurveyAnswersCacheDecorator : IAntivirusRateSurveyService
{
    private readonly IAntivirusRateSurveyRepository _repository;
    private readonly IAntivirusRateSurveyService _innerService;

    public AntivirusRateSurveyAnswersCacheDecorator(IAntivirusRateSurveyService innerService, IAntivirusRateSurveyRepository repository)
    {
        _innerService = innerService;
        _repository = repository;
    }
    
    public async Task<AntivirusSurvey?> GetSurvey()
    {
        AntivirusSurvey? survey = await _innerService.GetSurvey();
        
        if (survey == null)
        {
            return null;
        }
        
        // A true result means the user already rejected or answered this survey, so the caller
        // gets null instead.
        return (await TrySubmitPreviousAnswer(survey)) ? null : survey;
    }

    public async Task<bool> RejectSurvey(Guid surveyId)
    {
        // Saved as rejected before the inner service is called, so a failed call leaves an
        // unsubmitted rejection that GetSurvey will resend.
        var answer = await _repository.GetSurveyAnswer(surveyId) ?? new SurveyAnswer(surveyId);
        answer.Reject();
        await _repository.SaveSurveyAnswer(answer);

        if (await _innerService.RejectSurvey(surveyId))
        {
            answer.Submit();
            await _repository.SaveSurveyAnswer(answer);
            return true;
        }

        return false;
    }

    public async Task<bool> SubmitAnswer(Guid surveyId, Guid questionId, Guid answerId, string answer)
    {
        // Stored before forwarding; if the inner call returns false, the answer stays unsubmitted
        // and GetSurvey resends it later.
        var surveyAnswer = await _repository.GetSurveyAnswer(surveyId) ?? new SurveyAnswer(surveyId);
            
        surveyAnswer.Answer(questionId, answerId, answer);
        await _repository.SaveSurveyAnswer(surveyAnswer);

        if (await _innerService.SubmitAnswer(surveyId, questionId, answerId, answer))
        {
            surveyAnswer.Submit(questionId);
            await _repository.SaveSurveyAnswer(surveyAnswer);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns whether the survey should be hidden. Example: a record whose first question is
    /// answered but unsubmitted, with no second answer, resends the first answer, finds nothing for
    /// the second and returns true, so GetSurvey returns null.
    /// </summary>
    private async Task<bool> TrySubmitPreviousAnswer(AntivirusSurvey survey)
    {
        var surveyAnswer = await _repository.GetSurveyAnswer(survey.Id);

        if (surveyAnswer == null)
        {
            return false;
        }
        
        if (surveyAnswer.IsSubmitted)
        {
            return true;
        }
        
        if (surveyAnswer.IsRejected)
        {
            // The outcome is not checked; if the call fails, the record stays rejected and
            // unsubmitted, and the next GetSurvey retries it.
            await RejectSurvey(surveyAnswer.SurveyId);

            return true;
        }

        // With no stored answer to the first question, the survey is shown again.
        if (!await TrySubmitPreviousAnswer(surveyAnswer, survey.HowSafeDoYouFeelQuestion.Id))
        {
            return false;
        }
        
        // The second answer is optional, and the result of resending it is ignored.
        await TrySubmitPreviousAnswer(surveyAnswer, survey.CanYouTellUsWhyQuestion.Id);

        return true;
    }

    private async Task<bool> TrySubmitPreviousAnswer(SurveyAnswer surveyAnswer, Guid questionId)
    {
        var previousAnswer = GetSurveyAnswer(surveyAnswer.Answers, questionId);
        
        if (previousAnswer == null)
        {
            return false;
        }
        
        if (previousAnswer.IsSubmitted)
        {
            return true;
        }
        
        // Goes through the public SubmitAnswer, which saves again and marks the question submitted
        // only on success; this method returns true either way.
        await SubmitAnswer(surveyAnswer.SurveyId, questionId, previousAnswer.AnswerId, previousAnswer.Answer);

        return true;
    }

    private static QuestionAnswer? GetSurveyAnswer(IReadOnlyDictionary<Guid, QuestionAnswer> answers, Guid questionId)
    {
        // TryGetValue leaves answer null when the question has no stored answer.
        answers.TryGetValue(questionId, out var answer);
        return answer;
    }
}

/*
 * Maps an API survey to an AntivirusSurvey by picking its two expected questions by slug. The
 * result is null unless both questions are present.
 */
using Calvelix.API.Models.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public static class SurveyMapper
{
    private const string CanYouTellUsWhyQuestionSlug = "tellUsWhyAntivirus";
    private const string HowSafeDoYouFeelQuestionSlug = "howsafe";

    public static AntivirusSurvey? MapToAntivirusSurvey(this API.Models.Survey.Survey survey)
    {
        var questions = survey.Questions;
        var canYouTellUsWhyQuestion = GetQuestion(questions, CanYouTellUsWhyQuestionSlug);
        var howSafeDoYouFeelQuestion = GetQuestion(questions, HowSafeDoYouFeelQuestionSlug);

        // If either question is missing, the result is null instead of a partly filled survey;
        // extra questions are ignored.
        if (canYouTellUsWhyQuestion is null || howSafeDoYouFeelQuestion is null)
        {
            return null;
        }

        return new AntivirusSurvey(survey.Id, howSafeDoYouFeelQuestion, canYouTellUsWhyQuestion);
    }

    private static SurveyQuestion? GetQuestion(IEnumerable<SurveyQuestion> questions, string questionSlug)
    {
        // Uses an exact, case-sensitive slug match, and when slugs are duplicated the first match
        // wins.
        return questions.FirstOrDefault(q => q.Slug == questionSlug);
    }
}

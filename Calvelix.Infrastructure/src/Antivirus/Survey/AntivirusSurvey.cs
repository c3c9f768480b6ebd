/*
 * Carries the survey id and the two questions the rating needs: one on how safe the user feels and
 * one asking why. SurveyMapper creates it only when both questions are found.
 */
using Calvelix.API.Models.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public class AntivirusSurvey
{
    public AntivirusSurvey(
        Guid id,
        SurveyQuestion howSafeDoYouFeelQuestion,
        SurveyQuestion canYouTellUsWhyQuestion)
    {
        Id = id;
        HowSafeDoYouFeelQuestion = howSafeDoYouFeelQuestion;
        CanYouTellUsWhyQuestion = canYouTellUsWhyQuestion;
    }

    public Guid Id { get; }
    public SurveyQuestion HowSafeDoYouFeelQuestion { get; }
    public SurveyQuestion CanYouTellUsWhyQuestion { get; }
}

/*
 * Holds a survey's identifier and its two questions; the cache decorator reads Id to look up
 * stored answers and each question's Id to find and replay the answer given to it.
 */
using Calvelix.API.Models.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public class AntivirusSurvey
    {
        public AntivirusSurvey(System.Guid id, 
            SurveyQuestion howSafeDoYouFeelQuestion, 
            SurveyQuestion canYouTellUsWhyQuestion)
        {
            Id = id;
            HowSafeDoYouFeelQuestion = howSafeDoYouFeelQuestion;
            CanYouTellUsWhyQuestion = canYouTellUsWhyQuestion;
        }
        
        public System.Guid Id { get; }
        public SurveyQuestion HowSafeDoYouFeelQuestion { get; }
        public SurveyQuestion CanYouTellUsWhyQuestion { get; }
    }
}

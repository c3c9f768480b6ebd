/*
 * Holds how long GetSurvey results stay in the decorator's cache before the inner service is asked
 * again.
 */
namespace Calvelix.Infrastructure.Antivirus.Survey;

public class AntivirusRateSurveyOptions
{
    public AntivirusRateSurveyOptions(TimeSpan surveyRefreshInterval)
    {
        SurveyRefreshInterval = surveyRefreshInterval;
    }


    public TimeSpan SurveyRefreshInterval { get; }
}

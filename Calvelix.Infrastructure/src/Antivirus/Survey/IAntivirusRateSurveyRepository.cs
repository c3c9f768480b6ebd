/*
 * Contract for saving a survey answer and loading one back by its survey id.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public interface IAntivirusRateSurveyRepository
{
    Task<SurveyAnswer> GetSurveyAnswer(Guid surveyId);
    Task SaveSurveyAnswer(SurveyAnswer answer);
}

/*
 * Looks up and saves survey answers using the user settings storage, matching answers by survey
 * id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey
{
    public class AntivirusRateSurveyRepository : IAntivirusRateSurveyRepository
    {
        private readonly IUserSettingsStorage _settingsStorage;

        public AntivirusRateSurveyRepository(IUserSettingsStorage settingsStorage)
        {
            _settingsStorage = settingsStorage;
        }

        public async Task<SurveyAnswer> GetSurveyAnswer(Guid surveyId)
        {
            // Loads every stored answer and returns the first whose SurveyId matches. If there is
            // no match, it returns the default value.
            return (await _settingsStorage.GetSurveyAnswers()).FirstOrDefault(surveyAnswer => surveyAnswer.SurveyId == surveyId);
        }

        public async Task SaveSurveyAnswer(SurveyAnswer answer)
        {
            await _settingsStorage.Save(answer);
        }
    }
}

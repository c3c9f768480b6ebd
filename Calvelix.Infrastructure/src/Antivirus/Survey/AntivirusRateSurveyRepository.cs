/*
 * Reads and saves users' survey answers by passing straight through to the user settings storage,
 * with no caching or checks of its own.
 */
using Calvelix.Domain.Settings;
using Calvelix.Domain.Survey;

namespace Calvelix.Infrastructure.Antivirus.Survey;

public class AntivirusRateSurveyRepository : IAntivirusRateSurveyRepository
{
    private readonly IUserSettingsStorage _settingsStorage;

    public AntivirusRateSurveyRepository(IUserSettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public async Task<SurveyAnswer?> GetSurveyAnswer(Guid surveyId)
    {
        return await _settingsStorage.GetSurveyAnswer(surveyId);
    }

    public async Task SaveSurveyAnswer(SurveyAnswer answer)
    {
        await _settingsStorage.Save(answer);
    }
}

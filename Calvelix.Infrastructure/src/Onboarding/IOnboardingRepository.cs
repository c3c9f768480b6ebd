/*
 * Asynchronous store for onboarding progress. It keeps boolean flags for webcam protection,
 * quarantine auto-delete, survey questions, search use and the first VPN connection, plus per-task
 * configs that are read by task name.
 */
using FluentResults;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Domain.Features.DynamicOnboarding.TaskConfigs;

namespace Calvelix.Infrastructure.Onboarding;

public interface IOnboardingRepository
{
    Task<bool> IsWebcamProtectionOnboardingCompleted();
    Task SetIsWebcamProtectionOnboardingCompleted(bool value);

    Task<bool> IsQuarantineAutoDeleteOnboardingCompleted();
    Task SetIsQuarantineAutoDeleteOnboardingCompleted(bool value);

    Task<bool> AreOnboardingSurveyQuestionsShown();
    Task SetAreOnboardingSurveyQuestionsShown(bool value);

    Task ClearDynamicOnboardingData();

    /// <summary>
    /// Returns a FluentResults Result typed to the requested config, so a lookup by task name can
    /// come back as a failure instead of a value.
    /// </summary>
    Task<Result<TConfig>> GetOnboardingTaskConfig<TConfig>(string taskName) where TConfig : IOnboardingTaskConfig;
    Task SetOnboardingTasksConfigs(List<OnboardingTaskConfig> onboardingTasksConfigs);

    Task<bool> GetIsSearchUsed();
    Task SetIsSearchUsed(bool isSearchUsed);

    Task SetIsFirstVpnConnectionMade(bool isFirstVpnConnectionMade);
    Task<bool> GetIsFirstVpnConnectionMade();

    Task MigrateVpnPrecondition();
}

namespace Calvelix.Domain.Features.DynamicOnboarding.TaskConfigs
{
    /// <summary>
    /// Marks a record that the JSON of an onboarding task's config is read into.
    /// </summary>
    public interface IOnboardingTaskConfig
    {
    }
}

/*
 * Records onboarding progress as completion flags plus lists of onboarding products and task
 * configurations.
 */
using System.Collections.Generic;
using Calvelix.Domain.Features.DynamicOnboarding;

namespace Calvelix.Domain.Settings
{
    public class OnboardingSettings
    {
        public bool IsWebcamProtectionOnboardingCompleted { get; set; }
        public bool IsQuarantineAutoDeleteOnboardingCompleted { get; set; }
        public bool AreOnboardingSurveyQuestionsShown { get; set; }
        public bool IsSearchUsed { get; set; }
        public bool IsFirstVpnConnectionMade { get; set; }
        public bool IsVpnOnboardingPreconditionMigrated { get; set; }
        
        /// <summary>
        /// Both lists start empty rather than null, so readers can enumerate them without a null
        /// check unless a setter later assigns null.
        /// </summary>
        public List<OnboardingProduct> OnboardingProducts { get; set; } = new();
        
        public List<OnboardingTaskConfig> OnboardingTasksConfigs { get; set; } = new();
    }
}

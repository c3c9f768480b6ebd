/*
 * Declares async bool get and set pairs for two onboarding completion flags: webcam protection and
 * quarantine auto-delete.
 */
namespace Calvelix.Infrastructure.Onboarding
{
    public interface IOnboardingRepository
    {
        Task<bool> IsWebcamProtectionOnboardingCompleted();
        Task SetIsWebcamProtectionOnboardingCompleted(bool value);

        Task<bool> IsQuarantineAutoDeleteOnboardingCompleted();
        Task SetIsQuarantineAutoDeleteOnboardingCompleted(bool value);
    }
}

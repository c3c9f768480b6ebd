/*
 * Data-free message published after quarantine auto-delete onboarding is stored as completed.
 */
namespace TelleRen.Quarantine.Messages;

public record QuarantineAutoDeleteOnboardingCompleted;

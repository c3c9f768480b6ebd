/*
 * Reasons a password change failed; None has the value 0 and is the default.
 */
namespace Calvelix.Domain.Settings.PasswordChange;

public enum PasswordChangeFailedReason
{
    None,
    CurrentPasswordIncorrect,
    NewPasswordDoesNotMeetRequirements
}

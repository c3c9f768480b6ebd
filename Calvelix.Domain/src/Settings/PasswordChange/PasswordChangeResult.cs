/*
 * Immutable outcome of a password change; when only success is given, the failure reason defaults
 * to None.
 */
namespace Calvelix.Domain.Settings.PasswordChange
{
    public class PasswordChangeResult
    {
        public PasswordChangeResult(bool isSuccess, PasswordChangeFailedReason reason = PasswordChangeFailedReason.None)
        {
            IsSuccess = isSuccess;
            Reason = reason;
        }

        public bool IsSuccess { get; }
        public PasswordChangeFailedReason Reason { get; }
    }
}

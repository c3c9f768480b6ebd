/*
 * Changes the password from the old one to the new one and reports the outcome as a
 * PasswordChangeResult.
 */
namespace Calvelix.Domain.Settings.PasswordChange;

public interface IPasswordManager
{
    Task<PasswordChangeResult> ChangePassword(string oldPassword, string newPassword);
}

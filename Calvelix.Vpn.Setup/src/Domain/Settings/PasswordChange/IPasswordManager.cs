/*
 * Asynchronous contract that takes old and new password strings and returns a boolean.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings.PasswordChange
{
    public interface IPasswordManager
    {
        Task<bool> ChangePassword(string oldPassword, string newPassword);
    }
}

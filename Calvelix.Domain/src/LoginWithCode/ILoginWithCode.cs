/*
 * Declares a code-based login flow: fetch a code, validate a user-supplied string, read the code
 * and its expiration, and stop timers. Failures are reported through an event carrying
 * DomainException.
 */
using Calvelix.Domain.Errors;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.LoginWithCode
{
    public interface ILoginWithCode
    {
        event EventHandler<DomainException> LoginWithCodeExceptionOccurred;
        Task<bool> TryFetchLoginCode();
        Task<bool> ValidateLoginCode(string code);
        LoginCode GetLoginCode();
        void StopTimers();
        double GetCodeExpirationTime();
        bool CheckIfCodeExpired();
    }
}

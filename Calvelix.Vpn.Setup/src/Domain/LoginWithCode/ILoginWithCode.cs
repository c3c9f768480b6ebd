/*
 * Declares code-based login: fetching and validating a code, reading the code and its expiry, and
 * stopping timers. It also has an event carrying a DomainException.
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

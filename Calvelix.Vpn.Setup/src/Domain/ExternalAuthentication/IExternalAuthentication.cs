/*
 * Declares external login steps. Authenticate takes a CancellationTokenSource rather than a token,
 * so the callee holds the source and can cancel it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.ExternalAuthentication
{
    public interface IExternalAuthentication
    {
        Task Authenticate(CancellationTokenSource cts);
        
        Task LoginExternal();

        Task CreateAccount(string registrationToken);
    }
}

/*
 * Holds one IExternalAuthentication strategy and forwards authenticate, external login and account
 * creation calls to it; SetStrategy must be called first, because Strategy starts unset and every
 * call dereferences it.
 */
namespace Calvelix.Domain.ExternalAuthentication
{
    public sealed class ExternalAuthenticationContext
    {
        private IExternalAuthentication Strategy { get; set; }

        public void SetStrategy(IExternalAuthentication strategy)
        {
            Strategy = strategy;
        }

        public async Task ExecuteStrategy(CancellationTokenSource cts)
        {
            await Strategy.Authenticate(cts);
        }

        public async Task LoginExternal()
        {
            await Strategy.LoginExternal();
        }

        public async Task CreateAccount(string registrationToken)
        {
            await Strategy.CreateAccount(registrationToken);
        }
    }
}

/*
 * Contract for reading stored tokens asynchronously, wrapped in an Option rather than returned
 * directly.
 */
using Calvelix.API.Models;
using Calvelix.Utilities.Functional;

namespace Calvelix.API.Providers
{
    public interface ITokenStorage
    {
        Task<Option<Tokens>> GetTokens();
    }
}

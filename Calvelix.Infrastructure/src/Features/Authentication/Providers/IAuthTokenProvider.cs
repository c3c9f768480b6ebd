/*
 * Contract returning the auth token wrapped in an Option, so callers handle a missing token
 * explicitly.
 */
using System.Threading.Tasks;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Features.Authentication.Providers;

public interface IAuthTokenProvider
{
    Task<Option<string>> GetAuthToken();
}

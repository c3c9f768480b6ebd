using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.RestrictedMode.Models;

namespace Calvelix.Infrastructure.Features.RestrictedMode.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation</exception>
public interface IRestrictedModeClient
{
    /// <summary>
    /// Domain and mode updates are separate calls. Each returns a Result, and
    /// HubMethodCallException may still be thrown.
    /// </summary>
    Task<Result> UpdateAvailableDomain(AvailableDomainUpdateModel availableDomain);
    Task<Result> UpdateRestrictedMode(RestrictedModeUpdateModel restrictedMode);
}

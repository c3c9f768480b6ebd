using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.Common.PowerProfile.Models;

namespace Calvelix.Infrastructure.Common.PowerProfile.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation</exception>
public interface IPowerStateHubClient
{
    /// <summary>
    /// Expected failures come back in the Result, but HubMethodCallException may still escape.
    /// Callers need both checks.
    /// </summary>
    Task<Result> UpdatePowerProfile(PowerState state);
}

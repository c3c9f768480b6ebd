using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.Features.CleanWeb.Clients;

/// <summary>
/// Reading returns a Result, but updating returns a plain Task, so update failures can reach the
/// caller only as exceptions.
/// </summary>
public interface ICleanWebStatusProviderClient
{
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception> 
    Task<Result<bool>> GetIsCleanWebIsEnabled();
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception> 
    Task UpdateIsCleanWebEnabled(bool isEnabled);
}

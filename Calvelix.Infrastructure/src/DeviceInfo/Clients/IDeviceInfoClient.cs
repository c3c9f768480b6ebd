using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Infrastructure.DeviceInfo.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
public interface IDeviceInfoClient
{
    /// <summary>
    /// Follows get-or-add, so the returned id may differ from deviceIdToAdd. Always use the
    /// returned value.
    /// </summary>
    Task<Result<string>> GetOrAddDeviceId(string deviceIdToAdd);
}

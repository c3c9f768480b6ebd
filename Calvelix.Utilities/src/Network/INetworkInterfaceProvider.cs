/*
 * Supplies the machine's network interfaces, either synchronously or as a task that retries, and
 * looks one up by Guid, wrapping the outcome in a FluentResults Result rather than returning a
 * nullable interface.
 */
namespace Calvelix.Utilities.Network;

using FluentResults;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

public interface INetworkInterfaceProvider
{
    Task<NetworkInterface[]> GetAllNetworkInterfacesWithRetries();

    /// <summary>
    ///     See notes for <see cref="GetAllNetworkInterfacesWithRetries" />
    /// </summary>
    /// <remarks>
    ///     https://stackoverflow.com/questions/11132681/is-there-a-faster-way-of-checking-if-a-process-is-running-than-system-diagnosti
    ///     https://github.com/dotnet/corefx/issues/31928
    /// </remarks>
    NetworkInterface[] GetAllNetworkInterfaces();

    Result<NetworkInterface> GetNetworkInterfaceById(Guid id);
}

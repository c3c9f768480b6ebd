/*
 * Pings an address within a timeout, returning the status or a success flag.
 */
namespace Calvelix.Utilities.Network;

using System.Net.NetworkInformation;

public interface IPing
{
    Task<IPStatus> SendPing(string address, TimeSpan timeout);

    Task<bool> TrySendPing(string address, TimeSpan timeout);
}

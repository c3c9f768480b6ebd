/*
 * Updates, enables and disables IP split tunneling from a list of websites; one of the disable
 * variants does so without saving.
 */
namespace Calvelix.Domain.Features.SplitTunneling;

public interface IIpSplitTunnelingManager
{
    Task UpdateIpSplitTunneling(string[] websites);

    Task EnableIpSplitTunneling();

    Task DisableIpSplitTunneling();

    Task DisableIpSplitTunnelingWithoutSaving();
}

/*
 * Decides whether the internet is available with a single ping to the configured host, using the
 * configured timeout.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.InternetAvailability.Options;
using Calvelix.Utilities.Network;

namespace Calvelix.AntivirusService.Features.InternetAvailability.Checkers;

public class InternetAvailabilityChecker : IInternetAvailabilityChecker
{
    private readonly IPing _ping;
    private readonly InternetAvailabilityOptions _options;

    public InternetAvailabilityChecker(InternetAvailabilityOptions options, IPing ping)
    {
        _options = options;
        _ping = ping;
    }

    public async Task<bool> IsInternetAvailable()
    {
        // The boolean from TrySendPing is returned as is, so availability rests entirely on this
        // one host answering within PingTimeout.
        return await _ping.TrySendPing(_options.HostToCheckNoNet, _options.PingTimeout);
    }
}

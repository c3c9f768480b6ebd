/*
 * Asynchronous contract that runs tests for one Location across a list of VpnProtocol values and
 * can be cancelled by token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.TestMode
{
    public interface IConnectionTest
    {
        Task RunTests(Location location, List<VpnProtocol> testProtocols, CancellationToken token);
    }
}

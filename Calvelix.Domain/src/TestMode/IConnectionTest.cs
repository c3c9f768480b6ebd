/*
 * Declares an async, cancellable contract for running connection tests at one location over a
 * given list of VPN protocols.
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

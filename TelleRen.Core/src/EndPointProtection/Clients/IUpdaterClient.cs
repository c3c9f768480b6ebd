using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IUpdaterClient
{
    Task<bool> IsUpdating();
    Task<DateTime> GetLastSuccessfulUpdateTime();
    /// <summary>
    /// The implementation requests an unforced update from the given server.
    /// </summary>
    Task Update(string updateServer);
}

public interface IUpdaterNotifier
{
    event EventHandler<UpdateResult> UpdateFinished;
}

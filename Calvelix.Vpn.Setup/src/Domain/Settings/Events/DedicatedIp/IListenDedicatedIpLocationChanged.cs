/*
 * Asynchronous callback contract: implementers receive a list of Location values and return a Task
 * to await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events.DedicatedIp
{
    public interface IListenDedicatedIpLocationChanged
    {
        Task OnDedicatedIpLocationChanged(List<Location> locations);
    }
}

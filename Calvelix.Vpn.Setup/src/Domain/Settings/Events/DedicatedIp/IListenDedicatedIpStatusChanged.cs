/*
 * Asynchronous callback contract that passes one DedicatedIpStatuses value and returns an
 * awaitable Task.
 */
using System.Threading.Tasks;
using Calvelix.Domain.DedicatedIp;

namespace Calvelix.Domain.Settings.Events.DedicatedIp
{
    public interface IListenDedicatedIpStatusChanged
    {
        Task OnDedicatedIpStatusChanged(DedicatedIpStatuses status);
    }
}

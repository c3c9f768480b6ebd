/*
 * Contract that decides, asynchronously and for each event, whether that event is sent.
 */
using System.Threading.Tasks;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Connection.Rules;

public interface IExternalMessageRule
{
    Task<bool> ShouldSend(IEvent @event);
}

/*
 * Declares a synchronous getter that returns an array of Port.
 */
namespace Calvelix.Domain.Ports
{
    public interface IPortProvider
    {
        Port[] GetPorts();
    }
}

/*
 * Provider that returns the ports as an array of Port values.
 */
namespace Calvelix.Domain.Ports
{
    public interface IPortProvider
    {
        Port[] GetPorts();
    }
}

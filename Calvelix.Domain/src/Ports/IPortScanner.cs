/*
 * Declares a single asynchronous check of the default ports.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Ports
{
    public interface IPortScanner
    {
        Task CheckDefaultPorts();
    }
}

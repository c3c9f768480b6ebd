/*
 * Abstract port with a fixed number; IsOpen starts true and only subclasses can change it.
 */
namespace Calvelix.Domain.Ports
{
    public abstract class Port
    {
        public int PortNumber { get; }
        public bool IsOpen { get; protected set; } = true;

        protected Port(int portNumber)
        {
            PortNumber = portNumber;
        }

        public abstract void IsPortOpen(string checkerIp);
    }
}

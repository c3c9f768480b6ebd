/*
 * Immutable holder for a pipe name and a connection timeout in milliseconds, both fixed at
 * construction; values are stored as given, with no checks on null or range.
 */
namespace Calvelix.Infrastructure.Communication.NamedPipes.Options
{
    public class NamedPipeAuthenticationOptions
    {
        private readonly string _pipeName;
        
        private readonly int _connectionTimeoutInMilliseconds;

        public NamedPipeAuthenticationOptions(string pipeName, int connectionTimeoutInMilliseconds)
        {
            _pipeName = pipeName;
            _connectionTimeoutInMilliseconds = connectionTimeoutInMilliseconds;
        }

        public string PipeName => _pipeName;
        
        public int ConnectionTimeoutInMilliseconds => _connectionTimeoutInMilliseconds;
    }
}

// Stand-in for the antivirus engine SDK Dalrotia.EndpointProtection (EppClient), which is not
// available here. The real client talks to the engine's Windows service; here the engine runs in
// this process (see EppDaemon), one engine a data directory, and Connect attaches to it.
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    public sealed class EppClient : IDisposable
    {
        private readonly string _dataDirectory;
        private readonly DaemonMessenger _messenger = new DaemonMessenger();

        /// <summary>
        /// The data directory holds the engine's state (its quarantine); it is created on connect.
        /// </summary>
        public EppClient(string dataDirectory)
        {
            _dataDirectory = dataDirectory;
        }

        public event EventHandler OnConnected;

        public event EventHandler OnDisconnect;

        public IMessenger Messenger => _messenger;

        public bool IsConnected() => _messenger.IsConnected;

        /// <summary>
        /// The engine in this process answers at once, so the timeout is never reached.
        /// </summary>
        public void Connect(int timeoutMs)
        {
            if (timeoutMs < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(timeoutMs));
            }

            if (_messenger.IsConnected)
            {
                return;
            }

            _messenger.Daemon = EppDaemon.Attach(_dataDirectory);
            OnConnected?.Invoke(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
            if (!_messenger.IsConnected)
            {
                return;
            }

            _messenger.Daemon = null;
            OnDisconnect?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose() => Disconnect();
    }

    internal sealed class DaemonMessenger : IMessenger
    {
        public EppDaemon Daemon { get; set; }

        public bool IsConnected => Daemon != null;

        /// <summary>
        /// Each feature object reaches the engine through this; a call on a link that is down fails
        /// as it would over the pipe.
        /// </summary>
        public static EppDaemon Resolve(IMessenger messenger)
        {
            if (messenger is not DaemonMessenger daemonMessenger)
            {
                throw new ArgumentException("The messenger does not come from an EppClient.", nameof(messenger));
            }

            return daemonMessenger.Daemon ?? throw new InvalidOperationException("The endpoint protection client is not connected.");
        }
    }
}

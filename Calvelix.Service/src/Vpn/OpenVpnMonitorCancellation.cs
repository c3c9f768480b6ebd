using System.Threading;

namespace Calvelix.Vpn
{
    /// <summary>
    /// Cancels the running monitor. Each Cancel hands out a fresh token for the next monitor, so a
    /// later connection is not started already cancelled.
    /// </summary>
    internal class OpenVpnMonitorCancellation
    {
        CancellationTokenSource m_source = new CancellationTokenSource();

        public CancellationToken Token => m_source.Token;

        public void Cancel()
        {
            var source = Interlocked.Exchange(ref m_source, new CancellationTokenSource());
            source.Cancel();
            source.Dispose();
        }
    }
}

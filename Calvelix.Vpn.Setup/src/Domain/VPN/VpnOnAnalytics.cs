/*
 * Listener that starts a periodic analytics timer when the VPN connects and stops it when the VPN
 * disconnects.
 */
namespace Calvelix.Domain.VPN
{
    using System;
    using System.Threading.Tasks;
    using Analytics;
    using Concurrency;

    public class VpnOnAnalytics : IListenVpnStateChange
    {
        private readonly TimeSpan timerInterval;
        private readonly ITimer timer;
        private readonly IAnalyticsController analyticsController;

        public VpnOnAnalytics(TimeSpan timerInterval, ITimer timer, IAnalyticsController analyticsController)
        {
            this.timerInterval = timerInterval;
            this.timer = timer;
            this.analyticsController = analyticsController;
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            // States other than Connected or Disconnected leave the timer as it is, so it keeps
            // running through intermediate states.
            switch (args.State)
            {
                case VpnState.Connected:
                {
                    // Each Connected event calls Start again with the same interval and callback;
                    // what the false argument controls lies in ITimer.
                    timer.Start(timerInterval, HandleVpnOnAnalytics, false);
                    break;
                }

                case VpnState.Disconnected:
                {
                    timer.Stop();
                    break;
                }
            }
        }

        private Task HandleVpnOnAnalytics()
        {
            // The vpn_connected task is not awaited; only the vpn_on task is returned to the
            // timer.
            analyticsController.TriggerVpnStateEvent("vpn_connected", null, null, false, true);
            return analyticsController.TriggerVpnStateEvent("vpn_on", null, null, true, false);
        }
    }
}

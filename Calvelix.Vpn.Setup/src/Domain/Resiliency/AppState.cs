/*
 * Tracks which ports are blocked, plus the restricted and noodle-domain flags, and raises
 * AppStateChanged to share the current state. Port-status notifications set the raw per-port
 * flags. The WireGuard and OpenVPN port properties report blocked only while restriction mode is
 * on. Turning restriction mode off clears the restricted and noodle flags and the three protocol
 * port flags, then fires the event. Turning it on only records the mode. Port updates never fire
 * the event themselves, so callers must call FireAppStateChanged.
 */
using System;
using Calvelix.Domain.Ports;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Domain.Resiliency
{
    public class AppState : IListenPortStatusChanged, IListenRestrictionModeStatus
    {
        private bool isWireGuardPortBlocked;
        private bool isOpenVpnTcpPortBlocked;
        private bool isOpenVpnUdpPortBlocked;
        private bool isPort80Blocked;
        private bool isPort443Blocked;
        private bool isRestrictionModeOn;
        private bool isRestricted;
        private bool useNoodleDomain;

        public event EventHandler<AppState> AppStateChanged;

        public bool UseNoodleDomain
        {
            get => useNoodleDomain;
            internal set => useNoodleDomain = value;
        }

        public bool IsRestricted
        {
            get => isRestricted;
            internal set => isRestricted = value;
        }

        /// <summary>
        /// This uses the gated properties, so it is always false while restriction mode is off.
        /// </summary>
        public bool IsAllPortsBlocked =>
            IsOpenVpnUdpPortBlocked && IsWireGuardPortBlocked && IsOpenVpnTcpPortBlocked;

        public bool IsWireGuardPortBlocked => isWireGuardPortBlocked && GetRestrictionModeStatus();
        public bool IsOpenVpnUdpPortBlocked => isOpenVpnUdpPortBlocked && GetRestrictionModeStatus();
        public bool IsOpenVpnTcpPortBlocked => isOpenVpnTcpPortBlocked && GetRestrictionModeStatus();

        /// <summary>
        /// This reads the raw port 80 and 443 flags, so restriction mode does not gate it. Turning
        /// the mode off does not clear those flags either.
        /// </summary>
        public bool IsAllOpenVpnPortAlternativesBlocked =>
            isPort443Blocked && isPort80Blocked;

        public void FireAppStateChanged()
        {
            AppStateChanged?.Invoke(this, this);
        }

        public void OnPortStatusChanged(PortStatus status)
        {
            // Ports other than these five are ignored. For example, Port 1194 with IsOpen false
            // sets the OpenVPN UDP flag to true.
            switch (status.Port)
            {
                case 80:
                    isPort80Blocked = !status.IsOpen;
                    break;
                case 443:
                    isPort443Blocked = !status.IsOpen;
                    break;
                case 1194:
                    isOpenVpnUdpPortBlocked = !status.IsOpen;
                    break;
                case 1443:
                    isOpenVpnTcpPortBlocked = !status.IsOpen;
                    break;
                case 51820:
                    isWireGuardPortBlocked = !status.IsOpen;
                    break;
            }
        }

        private bool GetRestrictionModeStatus()
        {
            return isRestrictionModeOn;
        }

        public void OnRestrictionModeStatusChanged(bool isOn)
        {
            isRestrictionModeOn = isOn;
            if (isOn)
            {
                return;
            }

            IsRestricted = false;
            UseNoodleDomain = false;
            isWireGuardPortBlocked = false;
            isOpenVpnUdpPortBlocked = false;
            isOpenVpnTcpPortBlocked = false;

            FireAppStateChanged();
        }

        public int GetCurrentAppStateHashCode()
        {
            // A bool hash code is 1 for true and 0 for false, so the result is the count of true
            // flags. For example, IsRestricted and UseNoodleDomain true with all ports open gives
            // 2.
            return IsAllPortsBlocked.GetHashCode()
                   + IsOpenVpnTcpPortBlocked.GetHashCode()
                   + IsOpenVpnUdpPortBlocked.GetHashCode()
                   + IsWireGuardPortBlocked.GetHashCode()
                   + IsRestricted.GetHashCode()
                   + UseNoodleDomain.GetHashCode();
        }
    }
}

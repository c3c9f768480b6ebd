/*
 * Tracks which VPN and alternative ports are reported blocked and whether restriction mode
 * (isNrmOn) is on, and exposes derived flags. OnPortStatusChanged only records port results, so
 * FireAppStateChanged must be called afterwards to notify AppStateChanged subscribers. The
 * primary-port flags read as blocked only while isNrmOn is true. Turning restriction mode off
 * clears the restricted, alternative-domain and primary-port flags and fires the event itself.
 * GetCurrentAppStateHashCode adds bool hash codes (1 for true, 0 for false), so its result is the
 * count of set flags.
 */
using System;
using Calvelix.Domain.Ports;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Domain.Resiliency
{
    public class AppState : IListenPortStatusChanged, IListenRestrictionModeStatus
    {
        private bool isNrmOn;
        private bool isWireGuardPortBlocked;
        private bool isOpenVpnUdpPortBlocked;
        private bool isOpenVpnTcpPortBlocked;
        private bool isAlternativePort443Blocked;
        private bool isAlternativePort80Blocked;

        public event EventHandler<AppState> AppStateChanged;

        public bool UseNoodleDomain { get; internal set; }
        public bool IsRestricted { get; internal set; }
        /// <summary>
        /// Only the three primary ports count, and each is gated by isNrmOn, so this is false
        /// whenever restriction mode is off.
        /// </summary>
        public bool IsAllPortsBlocked => IsOpenVpnUdpPortBlocked && IsWireGuardPortBlocked && IsOpenVpnTcpPortBlocked;

        public bool IsWireGuardPortBlocked => isWireGuardPortBlocked && IsNrmOn();

        public bool IsOpenVpnUdpPortBlocked => isOpenVpnUdpPortBlocked && IsNrmOn();

        public bool IsOpenVpnTcpPortBlocked => isOpenVpnTcpPortBlocked && IsNrmOn();

        /// <summary>
        /// Not gated by isNrmOn and not cleared when restriction mode turns off.
        /// </summary>
        public bool IsAllOpenVpnPortAlternativesBlocked => isAlternativePort443Blocked && isAlternativePort80Blocked;

        /// <summary>
        /// Needs to be fired manually after state changes
        /// </summary>
        public void FireAppStateChanged()
        {
            AppStateChanged?.Invoke(this, this);
        }

        public void OnPortStatusChanged(PortStatus status)
        {
            // An open port clears its flag and a closed one sets it; unlisted ports are ignored.
            switch (status.Port)
            {
                case 1194:
                    isOpenVpnUdpPortBlocked = !status.IsOpen;
                    break;

                case 1443:
                    isOpenVpnTcpPortBlocked = !status.IsOpen;
                    break;

                case 80:
                    isAlternativePort80Blocked = !status.IsOpen;
                    break;

                case 443:
                    isAlternativePort443Blocked = !status.IsOpen;
                    break;

                case 51820:
                    isWireGuardPortBlocked = !status.IsOpen;
                    break;
            }
        }

        private bool IsNrmOn()
        {
            return isNrmOn;
        }

        public void OnRestrictionModeStatusChanged(bool isOn)
        {
            isNrmOn = isOn;
            // Turning restriction mode on only stores the flag and fires nothing; the stored port
            // flags start counting through the gated properties.
            if (isOn)
                return;

            IsRestricted = false;
            UseNoodleDomain = false;

            isWireGuardPortBlocked = false;
            isOpenVpnUdpPortBlocked = false;
            isOpenVpnTcpPortBlocked = false;

            FireAppStateChanged();
        }

        /// <summary>
        /// Detect any current AppState changes
        /// </summary>
        public int GetCurrentAppStateHashCode() =>
            IsAllPortsBlocked.GetHashCode()
            + IsOpenVpnTcpPortBlocked.GetHashCode()
            + IsOpenVpnUdpPortBlocked.GetHashCode()
            + IsWireGuardPortBlocked.GetHashCode()
            + IsRestricted.GetHashCode()
            + UseNoodleDomain.GetHashCode();
    }
}

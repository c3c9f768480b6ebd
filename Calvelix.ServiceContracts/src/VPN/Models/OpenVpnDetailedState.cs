/*
 * Connection state values carried by VPN events and connection snapshots, marked for data-contract
 * serialization so they can cross a service boundary.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Models
{
    /// <summary>
    /// Each EnumMember has no Value, so it is serialized by its member name: renaming a member
    /// breaks peers that still use the old name, while reordering only changes the implicit integer
    /// values that count up from 0.
    /// </summary>
    [DataContract]
    public enum OpenVpnDetailedState
    {
        /// <summary>
        /// Disconnected is declared first, so it has the value 0 and is what an unassigned field of
        /// this type holds.
        /// </summary>
        [EnumMember]
        Disconnected,

        [EnumMember]
        Connected,

        [EnumMember]
        Reconnecting,

        [EnumMember]
        OConnecting,

        [EnumMember]
        ODisconnecting,

        [EnumMember]
        OWaiting,

        [EnumMember]
        OAssignIP,

        [EnumMember]
        OGetConfig,

        [EnumMember]
        OAuthentication,

        [EnumMember]
        IOpenPort,

        [EnumMember]
        IPortOpened,

        [EnumMember]
        IInteractive,

        [EnumMember]
        IConnectDevice,

        [EnumMember]
        IDeviceConnected,

        [EnumMember]
        IAllDevicesConnected,

        [EnumMember]
        IAuthenticate,

        [EnumMember]
        IAuthNotify,

        [EnumMember]
        IAuthRetry,

        [EnumMember]
        IAuthCallback,

        [EnumMember]
        IAuthChangePassword,

        [EnumMember]
        IAuthProject,

        [EnumMember]
        IAuthLinkSpeed,

        [EnumMember]
        IAuthAck,

        [EnumMember]
        IPostCallbackAuthentication,

        [EnumMember]
        IAuthenticated,

        [EnumMember]
        IPrepareForCallback,

        [EnumMember]
        IWaitForModemReset,

        [EnumMember]
        IWaitForCallback,

        [EnumMember]
        IProjected,

        [EnumMember]
        IStartAuthentication,

        [EnumMember]
        ICallbackComplete,

        [EnumMember]
        ILogOnNetwork,

        [EnumMember]
        ISubEntryConnected,

        [EnumMember]
        ISubEntryDisconnected,

        [EnumMember]
        IApplySettings,

        [EnumMember]
        IRetryAuthentication,

        [EnumMember]
        ICallbackSetByCaller,

        [EnumMember]
        IPasswordExpired,

        [EnumMember]
        IInvokeEapUI,

        /// <summary>
        /// Unknown is declared last, so a member added after it leaves every earlier member's
        /// number unchanged.
        /// </summary>
        [EnumMember]
        Unknown
    }
}

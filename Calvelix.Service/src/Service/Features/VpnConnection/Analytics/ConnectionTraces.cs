/*
 * Holds string names for performance tracing: two transaction names, one for connect and one for
 * disconnect, a set of stage names, and three tag keys. Every stage value contains the word stage.
 */
namespace Calvelix.Service.Features.VpnConnection.Analytics
{
    public static class ConnectionTraces
    {
        /// <summary>
        /// One name for each of the two transaction slots that IVpnConnectionContext exposes,
        /// ConnectionTransaction and DisconnectionTransaction.
        /// </summary>
        public const string ConnectTransactionName = "vpn-connection";

        public const string DisconnectTransactionName = "vpn-disconnection";

        /// <summary>
        /// Its value is plural (other-stages), while every other stage value ends in -stage.
        /// </summary>
        public const string OtherStages = "other-stages";

        public const string CreationStage = "creation-stage";

        public const string InitialiseStage = "initialise-stage";

        public const string DisconnectFailedStage = "disconnect-failed-stage";

        /// <summary>
        /// This constant name and the next one lack the Stage suffix, yet their values end in
        /// -stage like the others.
        /// </summary>
        public const string BuildWgConfig = "build-wg-config-stage";

        public const string CreateWgConfig = "create-wg-config-stage";

        public const string PrepareWgServiceStage = "prepare-wg-service-stage";

        public const string StartWgServiceStage = "start-wg-service-stage";

        public const string RemoveWgServiceStage = "remove-wg-service-stage";

        public const string DetectWgAdapterStage = "detect-wg-adapter-stage";

        public const string CheckWgPingStage = "check-wg-ping-stage";

        public const string RemoveWgPhantomDevicesStage = "remove-wg-phantom-devices-stage";

        public const string DisableLeakProtectStage = "disable-leak-protect-stage";

        public const string EnableLeakProtectStage = "enable-leak-protect-stage";

        public const string ReenableKillSwitchStage = "reenable-kill-switch-stage";

        public const string PrepareOpenVpnConfigStage = "prepare-openvpn-config-stage";

        public const string ConnectOpenVpnStage = "connect-openvpn-stage";

        public const string DisconnectOpenVpnStage = "disconnect-openvpn-stage";

        public const string IpV6EnableStage = "ipv6-enable-stage";

        public const string IpV6DisableStage = "ipv6-disable-stage";

        /// <summary>
        /// The value is abbreviated to sub-check and does not follow the constant name, so match
        /// trace data by the value.
        /// </summary>
        public const string SubscriptionValidationStage = "sub-check-stage";

        /// <summary>
        /// These three are tag keys, not stages; their values are plain lowercase words with no
        /// suffix.
        /// </summary>
        public const string IntentTag = "intent";

        public const string ReasonTag = "reason";

        public const string ProtocolTag = "protocol";
    }
}

/*
 * String constants naming each hub, each equal to its own field name through nameof, so renaming a
 * field also changes the string value. Const values are copied into every assembly that references
 * them at compile time, so after a value changes, each referencing side needs rebuilding to agree.
 */
namespace Calvelix.ServiceContracts
{
    public static class HubNames
    {
        /// <summary>
        /// Because nameof yields the field's own identifier, no two entries here can share a value,
        /// and a new entry needs only a unique field name.
        /// </summary>
        public const string VpnMessageBridgeHub = nameof(VpnMessageBridgeHub);
        public const string AppSplitTunnelHub = nameof(AppSplitTunnelHub);
        public const string BypasserSetupHub = nameof(BypasserSetupHub);
        public const string IpSplitTunnelHub = nameof(IpSplitTunnelHub);
        public const string KillSwitchHub = nameof(KillSwitchHub);
        public const string DiagnosticsHub = nameof(DiagnosticsHub);
        public const string FeatureHub = nameof(FeatureHub);
        public const string AuthenticationHub = nameof(AuthenticationHub);
        public const string DeviceInfoHub = nameof(DeviceInfoHub);
        public const string ExternalAuthenticationHub = nameof(ExternalAuthenticationHub);
        public const string RestrictedModeHub = nameof(RestrictedModeHub);
        public const string VpnConnectionHub = nameof(VpnConnectionHub);
        public const string DedicatedIpSensitiveStorageHub = nameof(DedicatedIpSensitiveStorageHub);
        public const string VpnConnectionStatisticsHub = nameof(VpnConnectionStatisticsHub);
        public const string WebContentBlockerHub = nameof(WebContentBlockerHub);
        public const string TwoFactorAuthenticationHub = nameof(TwoFactorAuthenticationHub);
        public const string PowerStateHub = nameof(PowerStateHub);
        public const string CleanWebSettingsHub = nameof(CleanWebSettingsHub);
    }
}

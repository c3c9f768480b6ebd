using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;

namespace Calvelix.Settings.Protocols;

/// <summary>
/// Protocol entry for one named protocol. It is blocked while restricted mode finds that
/// protocol's port blocked; WireGuard is quantum-proof when post-quantum security is on.
/// </summary>
public class VpnProtocolUiModel : ProtocolUiModel
{
    /// <summary>
    /// The post-quantum flag only matters for WireGuard. For OpenVPN it is ignored, and
    /// IsQuantumProof stays false.
    /// </summary>
    public VpnProtocolUiModel(VpnProtocol protocol, IRestrictedModeState restrictedModeState, bool hasTranslationArgs,
        bool isPostQuantumSecureEnabled)
        : base(protocol, restrictedModeState, protocol == VpnProtocol.WireGuard && isPostQuantumSecureEnabled)
    {
        // The default arm covers WireGuard and any unlisted protocol. It reads IsQuantumProof,
        // which the base constructor has already set by the time this body runs.
        ProtocolName = protocol switch
        {
            VpnProtocol.OpenVpnTcp => new StaticTranslation(hasTranslationArgs
                ? UntranslatableTexts.ConnectionMetrics_OpenVpn_Tcp
                : UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Tcp),
            VpnProtocol.OpenVpnUdp => new StaticTranslation(hasTranslationArgs
                ? UntranslatableTexts.ConnectionMetrics_OpenVpn_Udp
                : UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Udp),
            _ => IsQuantumProof
                ? new Translation(nameof(Texts.WireGuardQuantumSafe), System.Array.Empty<object>())
                : new StaticTranslation(UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_WireGuard),
        };
        // OpenVPN entries get the empty translation, so they show no description.
        Description = protocol == VpnProtocol.WireGuard
            ? new Translation(nameof(Texts.WireGuardProtocolDescription), System.Array.Empty<object>())
            : Translation.Empty;
    }

    /// <summary>
    /// Any protocol other than the two OpenVPN ones falls back to the WireGuard port check.
    /// </summary>
    public override bool IsBlocked => Protocol switch
    {
        VpnProtocol.OpenVpnTcp => RestrictedModeState.IsOpenVpnTcpPortBlocked,
        VpnProtocol.OpenVpnUdp => RestrictedModeState.IsOpenVpnUdpPortBlocked,
        _ => RestrictedModeState.IsWireGuardPortBlocked,
    };

    /// <summary>
    /// The args are not used here; both texts are translated without arguments.
    /// </summary>
    public override void Localize(params object[] args)
    {
        ProtocolName.Translate();
        Description.Translate();
    }
}

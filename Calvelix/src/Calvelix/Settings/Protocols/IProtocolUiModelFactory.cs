using Calvelix.Domain.VPN;

namespace Calvelix.Settings.Protocols;

/// <summary>
/// Builds UI models for VPN protocols shown in settings.
/// </summary>
public interface IProtocolUiModelFactory
{
    /// <summary>
    ///     Creates a <see cref="ProtocolUiModel" /> instance.
    /// </summary>
    /// <param name="protocol">Protocol used in VPN connection.</param>
    /// <param name="hasTranslationArgs">Whether translation of protocol name and description has additional text arguments.</param>
    /// <param name="isPostQuantumSecureEnabled">Whether communication is secure against post-quantum attacks.</param>
    /// <returns>Created UI model for <see cref="VpnProtocol" />.</returns>
    ProtocolUiModel Create(VpnProtocol protocol, bool hasTranslationArgs = false, bool isPostQuantumSecureEnabled = false);
}

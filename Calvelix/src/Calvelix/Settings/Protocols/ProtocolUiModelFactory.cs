using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;

namespace Calvelix.Settings.Protocols;

/// <summary>
/// Creates the UI model of a protocol: the automatic entry, or a named protocol.
/// </summary>
public class ProtocolUiModelFactory : IProtocolUiModelFactory
{
    private readonly IRestrictedModeState _restrictedModeState;

    public ProtocolUiModelFactory(IRestrictedModeState restrictedModeState)
    {
        _restrictedModeState = restrictedModeState;
    }

    public ProtocolUiModel Create(VpnProtocol protocol, bool hasTranslationArgs = false, bool isPostQuantumSecureEnabled = false)
    {
        return protocol == VpnProtocol.Automatic
            ? new AutomaticProtocolUiModel(_restrictedModeState, hasTranslationArgs)
            : new VpnProtocolUiModel(protocol, _restrictedModeState, hasTranslationArgs, isPostQuantumSecureEnabled);
    }
}

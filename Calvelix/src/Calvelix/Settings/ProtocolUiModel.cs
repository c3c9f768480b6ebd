using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;

namespace Calvelix.Settings;

/// <summary>
/// UI model for the protocol list
/// </summary>
public abstract class ProtocolUiModel : PropertyChangedBase
{
    private ITranslation _protocolName;
    private ITranslation _description;

    protected ProtocolUiModel(VpnProtocol protocol, IRestrictedModeState restrictedModeState, bool isQuantumProof)
    {
        RestrictedModeState = restrictedModeState;
        Protocol = protocol;
        IsQuantumProof = isQuantumProof;
    }


    /// <summary>
    /// Returns if the protocol is blocked by restriction control (or by anything else)
    /// Example: there is a chance the protocol will be disabled anytime while connected, so at least some UI blocking is needed
    /// </summary>
    public abstract bool IsBlocked { get; }

    public bool IsQuantumProof { get; }
    protected IRestrictedModeState RestrictedModeState { get; }

    public ITranslation ProtocolName
    {
        get => _protocolName;
        set => Set(ref _protocolName, value);
    }

    public ITranslation Description
    {
        get => _description;
        set => Set(ref _description, value);
    }

    public VpnProtocol Protocol { get; }

    /// <summary>
    /// Equality covers protocol, quantum-proof flag and the current localized name. A
    /// non-ProtocolUiModel argument makes protocolUi null, and protocolUi.IsQuantumProof then
    /// throws NullReferenceException unless the first comparison has already returned false.
    /// </summary>
    public override bool Equals(object obj)
    {
        var protocolUi = obj as ProtocolUiModel;
        return
            Equals(Protocol, protocolUi?.Protocol) &&
            Equals(IsQuantumProof, protocolUi.IsQuantumProof) &&
            Equals(ProtocolName.Text, protocolUi.ProtocolName.Text);
    }

    /// <summary>
    /// Uses the same three fields as Equals. ProtocolName must be set before hashing or comparing,
    /// because a null ProtocolName throws.
    /// </summary>
    public override int GetHashCode()
    {
        return Protocol.GetHashCode()
               ^ IsQuantumProof.GetHashCode()
               ^ ProtocolName.Text.GetHashCode();
    }

    public override string ToString()
    {
        return Protocol.ToString();
    }

    public virtual void Localize(params object[] args)
    {
    }

    /// <summary>
    /// Re-raises the bindings that depend on translation and restriction state. IsBlocked has no
    /// setter, so this is the only way its change reaches the UI.
    /// </summary>
    public override void Refresh()
    {
        NotifyOfPropertyChange(nameof(ProtocolName));
        NotifyOfPropertyChange(nameof(Description));
        NotifyOfPropertyChange(nameof(IsBlocked));
    }
}

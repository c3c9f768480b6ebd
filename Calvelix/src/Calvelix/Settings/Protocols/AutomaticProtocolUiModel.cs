/*
 * Describes the automatic protocol choice for the protocol screens. The constructor picks one of
 * two name keys from hasTranslationArgs, and Localize later fills that name with the caller's
 * arguments while the description is translated without any.
 */
using Calvelix.Application.Languages;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;

namespace Calvelix.Settings.Protocols;

public class AutomaticProtocolUiModel : ProtocolUiModel
{
    public AutomaticProtocolUiModel(IRestrictedModeState restrictedModeState, bool hasTranslationArgs)
        : base(VpnProtocol.Automatic, restrictedModeState, false)
    {
        ProtocolName = new Translation(hasTranslationArgs ? "ConnectionMetrics_AutomaticProtocol" : "ProtocolSettingsScreen_ProtocolName_Automatic", System.Array.Empty<object>());
        Description = new Translation("ProtocolSettingsScreen_ProtocolName_Automatic_Details2", System.Array.Empty<object>());
    }

    /// <summary>
    /// Reports not blocked regardless of the restricted mode state passed in.
    /// </summary>
    public override bool IsBlocked => false;

    public override void Localize(params object[] args)
    {
        ProtocolName.TranslateWithArgs(args);
        Description.Translate();
    }
}

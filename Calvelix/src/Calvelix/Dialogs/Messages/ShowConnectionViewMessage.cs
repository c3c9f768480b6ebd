/*
 * Immutable message naming which privacy-information screen the connection view should open with;
 * the value is set once in the constructor.
 */
using Calvelix.Home.PrivacyInformation.Enums;

namespace Calvelix.Dialogs.Messages
{
    public sealed class ShowConnectionViewMessage
    {
        public ShowConnectionViewMessage(PrivacyInformationScreen connectionDetailsPrivacyInformationScreenType)
        {
            ConnectionDetailsPrivacyInformationScreenType = connectionDetailsPrivacyInformationScreenType;
        }

        public PrivacyInformationScreen ConnectionDetailsPrivacyInformationScreenType { get; }
    }
}

/*
 * Code-behind for the privacy information view; its constructor does nothing.
 */
namespace Calvelix.Home.PrivacyInformation.Views;

public partial class PrivacyInformationView
{
    public PrivacyInformationView()
    {
    }
}

namespace Calvelix.AlternativeID.Views;

public partial class ProfileDetailsView
{
    public ProfileDetailsView()
    {
        // Builds the AltIdCreatePersona and Emails elements that Caliburn.Micro binds by name.
        InitializeComponent();
    }
}

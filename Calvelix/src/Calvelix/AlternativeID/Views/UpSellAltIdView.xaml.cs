/*
 * The constructor loads the XAML layout through InitializeComponent, and the code-behind adds
 * nothing else.
 */
namespace Calvelix.AlternativeID.Views;

public partial class UpSellAltIdView
{
    public UpSellAltIdView()
    {
        InitializeComponent();
    }
}

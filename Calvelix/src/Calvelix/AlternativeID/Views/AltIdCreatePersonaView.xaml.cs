/*
 * Builds this view from its XAML markup through InitializeComponent and adds no behaviour of its
 * own.
 */
namespace Calvelix.AlternativeID.Views;

public partial class AltIdCreatePersonaView
{
    public AltIdCreatePersonaView()
    {
        InitializeComponent();
    }
}

/*
 * A UserControl whose constructor loads its XAML-defined layout and adds no further logic.
 */
using System.Windows.Controls;

namespace Calvelix.AlternativeID.Views;

public partial class AlternativeIdConductorView : UserControl
{
    public AlternativeIdConductorView()
    {
        InitializeComponent();
    }
}

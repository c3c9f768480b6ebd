/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace TelleRen.Exclusions.Views;

public partial class ExclusionsView : UserControl
{
    public ExclusionsView()
    {
        InitializeComponent();
    }
}

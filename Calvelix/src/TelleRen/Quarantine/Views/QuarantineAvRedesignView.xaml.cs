/*
 * Code-behind for the quarantine screen; it only loads its XAML.
 */
using System.Windows.Controls;

namespace TelleRen.Quarantine.Views;

public partial class QuarantineAvRedesignView : UserControl
{
    public QuarantineAvRedesignView()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind that only loads this view's XAML markup.
 */
using System.Windows.Controls;

namespace TelleRen.Support.Views;

public partial class UnsupportedArmAntivirusView : UserControl
{
    public UnsupportedArmAntivirusView()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the alert placeholder view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Alert.Views;

public partial class NoAlertView : UserControl
{
    public NoAlertView()
    {
        InitializeComponent();
    }
}

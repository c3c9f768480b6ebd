/*
 * WPF user control whose constructor just loads its XAML layout.
 */
using System.Windows.Controls;

namespace TelleRen.Home.Views;

public partial class AntivirusHomeView : UserControl
{
    public AntivirusHomeView()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the antivirus placeholder view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.Antivirus.Views;

public partial class NoAntivirusView : UserControl
{
    public NoAntivirusView()
    {
        InitializeComponent();
    }
}

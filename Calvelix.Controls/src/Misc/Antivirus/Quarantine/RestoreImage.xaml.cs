/*
 * Code-behind for the RestoreImage partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus.Quarantine;

public partial class RestoreImage
{
    public RestoreImage()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the DeleteImage partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus.Quarantine;

public partial class DeleteImage
{
    public DeleteImage()
    {
        InitializeComponent();
    }
}

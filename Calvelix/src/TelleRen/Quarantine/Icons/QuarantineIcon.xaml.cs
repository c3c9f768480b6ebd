/*
 * Code-behind for a XAML-defined quarantine icon; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace TelleRen.Quarantine.Icons;

public partial class QuarantineIcon : UserControl
{
    public QuarantineIcon()
    {
        InitializeComponent();
    }
}

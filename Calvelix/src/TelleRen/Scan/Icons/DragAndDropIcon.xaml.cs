/*
 * WPF user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace TelleRen.Scan.Icons;

public partial class DragAndDropIcon : UserControl
{
    public DragAndDropIcon()
    {
        InitializeComponent();
    }
}

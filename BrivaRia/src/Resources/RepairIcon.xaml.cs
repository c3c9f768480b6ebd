/*
 * Code-behind for a XAML user control; the constructor loads its markup.
 */
namespace BrivaRia.Resources;

using System.Windows.Controls;

public partial class RepairIcon : UserControl
{
    public RepairIcon()
    {
        InitializeComponent();
    }
}

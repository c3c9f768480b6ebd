/*
 * Star graphic control; the constructor only loads its markup visuals.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc;

public partial class Stars
{
    public Stars()
    {
        InitializeComponent();
    }
}

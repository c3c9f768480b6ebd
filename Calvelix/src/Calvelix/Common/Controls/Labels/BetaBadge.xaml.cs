/*
 * Code-behind for the beta badge; it only loads its markup.
 */
using System.Windows.Controls;

namespace Calvelix.Common.Controls.Labels;

public partial class BetaBadge
{
    public BetaBadge()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the donation prompt view, with an empty constructor.
 */
using System.Windows.Controls;

namespace Calvelix.HomeTips.Views;

public partial class HelpUkraineView : UserControl
{
    public HelpUkraineView()
    {
    }
}

/*
 * Code-behind for a user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Animations;

public partial class SuccessAnimation : UserControl
{
    public SuccessAnimation()
    {
        InitializeComponent();
    }
}

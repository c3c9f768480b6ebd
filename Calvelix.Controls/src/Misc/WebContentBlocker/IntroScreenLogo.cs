using System.Windows.Controls;

namespace Calvelix.Controls.Misc.WebContentBlocker;

/// <summary>
/// Interaction logic for IntroScreenLogo.xaml
/// </summary>
public partial class IntroScreenLogo
{
    /// <summary>
    /// The control's content comes entirely from its markup; this only loads it.
    /// </summary>
    public IntroScreenLogo()
    {
        InitializeComponent();
    }
}

using System.Windows;
using Calvelix.Controls.DesignSystem.Icons;

namespace Calvelix.Controls.Misc;

/// <summary>
/// Interaction logic for Ip.xaml
/// </summary>
public partial class Ip : IconBase
{
    public Ip()
    {
        // Builds the visual tree from Ip.xaml; without it no markup content appears.
        InitializeComponent();
    }
}

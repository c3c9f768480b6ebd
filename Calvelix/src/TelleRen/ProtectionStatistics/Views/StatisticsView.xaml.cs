/*
 * Code-behind for the protection statistics view; the constructor only loads the layout defined in
 * its XAML.
 */
using Calvelix.Controls.DesignSystem;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TelleRen.ProtectionStatistics.Views;

public partial class StatisticsView : UserControl
{
    public StatisticsView()
    {
        InitializeComponent();
    }
}

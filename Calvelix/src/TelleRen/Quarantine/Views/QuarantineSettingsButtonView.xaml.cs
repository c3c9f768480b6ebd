/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.Quarantine.Views;

/// <summary>
/// Interaction logic for QuarantineSettingsButtonView.xaml
/// </summary>
public partial class QuarantineSettingsButtonView : UserControl
{
    public QuarantineSettingsButtonView()
    {
        // Loads the XAML markup; named elements stay null until this call runs.
        InitializeComponent();
    }
}

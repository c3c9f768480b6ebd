/*
 * WPF user control code-behind; its constructor only loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace TelleRen.Settings.Views;

public partial class AntivirusSettingsView : UserControl
{
    public AntivirusSettingsView()
    {
        InitializeComponent();
    }
}

using System.Windows.Controls;
using TelleRen.ExternalDevices.ViewModels;

namespace TelleRen.ExternalDevices.Views;

public partial class ExternalStorageScansSettingsView : UserControl
{
    /// <summary>
    /// Builds the settings page's visual tree from its paired XAML.
    /// </summary>
    public ExternalStorageScansSettingsView() => InitializeComponent();
}

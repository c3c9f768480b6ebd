using System.Windows.Controls;

namespace TelleRen.ExternalDevices.Views;

public partial class ExternalStorageScanSettingsView : UserControl
{
    /// <summary>
    /// InitializeComponent loads the XAML, so it must run before the control is used.
    /// </summary>
    public ExternalStorageScanSettingsView()
    {
        InitializeComponent();
    }
}

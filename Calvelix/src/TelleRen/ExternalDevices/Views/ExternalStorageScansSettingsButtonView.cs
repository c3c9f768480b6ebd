/*
 * User control whose code-behind only loads its markup through InitializeComponent.
 */
using System.Windows.Controls;
using TelleRen.ExternalDevices.ViewModels;

namespace TelleRen.ExternalDevices.Views;

public partial class ExternalStorageScansSettingsButtonView : UserControl
{
    public ExternalStorageScansSettingsButtonView() => InitializeComponent();
}

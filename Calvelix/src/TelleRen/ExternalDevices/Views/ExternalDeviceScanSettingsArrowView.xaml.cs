using System.Windows.Controls;

namespace TelleRen.ExternalDevices.Views;

public partial class ExternalDeviceScanSettingsArrowView : UserControl
{
}

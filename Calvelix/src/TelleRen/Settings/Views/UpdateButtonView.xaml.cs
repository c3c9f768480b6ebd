using System.Windows.Controls;

namespace TelleRen.Settings.Views;

public partial class UpdateButtonView : UserControl
{
}

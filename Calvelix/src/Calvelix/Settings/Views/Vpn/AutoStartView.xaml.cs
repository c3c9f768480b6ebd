#region
using System.Windows.Controls;
#endregion
namespace Calvelix.Settings.Views.Vpn;

public partial class AutoStartView : UserControl{ }

#region
using System.Windows.Controls;
using Calvelix.Application.Resources;
#endregion
namespace Calvelix.Settings.Views;

public partial class SendDiagnosticsView : UserControl{ }

using System.Windows.Controls;

namespace BrivaRia.Diagnostics;

public partial class DiagnosticsView : UserControl
{
}

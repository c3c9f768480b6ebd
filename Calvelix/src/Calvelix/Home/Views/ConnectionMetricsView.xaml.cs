using System.Windows.Controls;

namespace Calvelix.Home.Views;

public partial class ConnectionMetricsView : UserControl
{
    public ConnectionMetricsView()
    {
        // Loads the XAML-defined content. Without this call the control has no content.
        InitializeComponent();
    }
}

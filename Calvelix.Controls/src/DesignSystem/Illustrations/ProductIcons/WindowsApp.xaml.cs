using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.ProductIcons;

/// <summary>
/// WindowsApp.xaml etkileşim mantığı
/// </summary>
public partial class WindowsApp
{
    /// <summary>
    /// No behavior beyond loading its XAML content.
    /// </summary>
    public WindowsApp()
    {
        InitializeComponent();
    }
}

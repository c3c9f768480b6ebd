/*
 * Check-mark icon control whose XAML is loaded by the constructor; its Fill brush can be styled or
 * bound.
 */
namespace Calvelix.Controls.Misc;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// Interaction logic for RoundCheckMark.xaml
/// </summary>
public partial class RoundCheckMark : UserControl
{
    /// <summary>
    /// The default brush is looked up once, when static fields initialize, so later changes to that
    /// resource do not change the default.
    /// </summary>
    public static readonly DependencyProperty FillProperty =
        DependencyProperty.Register("Fill", typeof(SolidColorBrush), typeof(RoundCheckMark), new((SolidColorBrush)Application.Current.Resources["Icons-Primary"]));

    public RoundCheckMark() => this.InitializeComponent();

    public SolidColorBrush Fill
    {
        get => (SolidColorBrush)this.GetValue(FillProperty);
        set => this.SetValue(FillProperty, value);
    }
}

/*
 * Logo control whose visuals come from its markup; the code only adds a BackgroundFill brush
 * property for callers or bindings to set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Misc;

public partial class CalvelixLogo
{
    /// <summary>
    /// The default brush has the default Color, transparent black, so nothing is painted until a
    /// brush is supplied.
    /// </summary>
    public static readonly DependencyProperty BackgroundFillProperty =
        DependencyProperty.Register(
            nameof(BackgroundFill),
            typeof(SolidColorBrush),
            typeof(CalvelixLogo),
            new PropertyMetadata(new SolidColorBrush())
        );

    public CalvelixLogo()
    {
        InitializeComponent();
    }

    public SolidColorBrush BackgroundFill
    {
        get => (SolidColorBrush)GetValue(BackgroundFillProperty);
        set => SetValue(BackgroundFillProperty, value);
    }
}

/*
 * Speedometer graphic loaded from markup, with a BackgroundFill brush that stays white unless a
 * caller or binding supplies another one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Misc;

public partial class Speedometer
{
    /// <summary>
    /// Only SolidColorBrush values pass the property's type check; gradient or image brushes are
    /// rejected when set.
    /// </summary>
    public static readonly DependencyProperty BackgroundFillProperty =
        DependencyProperty.Register(
            nameof(BackgroundFill),
            typeof(SolidColorBrush),
            typeof(Speedometer),
            new PropertyMetadata(new SolidColorBrush(Colors.White))
        );

    public Speedometer()
    {
        InitializeComponent();
    }

    public SolidColorBrush BackgroundFill
    {
        get => (SolidColorBrush)GetValue(BackgroundFillProperty);
        set => SetValue(BackgroundFillProperty, value);
    }
}

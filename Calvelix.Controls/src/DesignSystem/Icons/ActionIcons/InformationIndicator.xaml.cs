/*
 * Code-behind for an indicator control that exposes a Diameter dependency property, so its XAML
 * can bind to it and callers can set it or style it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons;

public partial class InformationIndicator : UserControl
{
    public InformationIndicator()
    {
        InitializeComponent();
    }

    public double Diameter
    {
        get => (double)GetValue(DiameterProperty);
        set => SetValue(DiameterProperty, value);
    }

    /// <summary>
    /// The default is 5.0 until a value is set, styled or bound.
    /// </summary>
    public static readonly DependencyProperty DiameterProperty =
        DependencyProperty.Register(nameof(Diameter), typeof(double), typeof(InformationIndicator), new PropertyMetadata(5.0));
}

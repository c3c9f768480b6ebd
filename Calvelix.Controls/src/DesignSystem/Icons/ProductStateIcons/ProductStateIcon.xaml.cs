/*
 * Holds a control's state as dependency properties: a size, a product type, a status, an active
 * flag and an icon brush. Each has a property wrapper over GetValue and SetValue, so XAML
 * bindings, styles and triggers can set it. The empty constructor loads no markup of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Calvelix.Controls.DesignSystem.Icons.ProductStateIcons.Enums;

namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons;

public class ProductStateIcon : UserControl
{
    public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(
        nameof(Size), typeof(ProductIconSize), typeof(ProductStateIcon),
        new PropertyMetadata(ProductIconSize.Small));

    public static readonly DependencyProperty ProductTypeProperty = DependencyProperty.Register(
        nameof(ProductType), typeof(ProductType), typeof(ProductStateIcon),
        new PropertyMetadata(ProductType.Vpn));

    public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
        nameof(Status), typeof(ProductStatus), typeof(ProductStateIcon),
        new PropertyMetadata(ProductStatus.None));

    /// <summary>
    /// No metadata is passed, so this property defaults to false.
    /// </summary>
    public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
        nameof(IsActive), typeof(bool), typeof(ProductStateIcon));

    /// <summary>
    /// The default brush is looked up only once, when the static fields are first set up, so
    /// Application.Current must exist by then. Every instance shares that brush, and later changes
    /// to that resource entry do not reach the default.
    /// </summary>
    public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register(
        nameof(IconBrush), typeof(Brush), typeof(ProductStateIcon),
        new PropertyMetadata((Brush)Application.Current.Resources["Icons-Secondary"]));

    public ProductIconSize Size
    {
        get => (ProductIconSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public ProductType ProductType
    {
        get => (ProductType)GetValue(ProductTypeProperty);
        set => SetValue(ProductTypeProperty, value);
    }

    public ProductStatus Status
    {
        get => (ProductStatus)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    public Brush IconBrush
    {
        get => (Brush)GetValue(IconBrushProperty);
        set => SetValue(IconBrushProperty, value);
    }

    public ProductStateIcon()
    {
    }
}

/*
 * Code-behind for a button control that exposes an Image dependency property for its XAML to
 * present.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus.Quarantine;

public partial class ActionButton
{
    /// <summary>
    /// Typed as object, so any value can be assigned, not only images; the default is null.
    /// </summary>
    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register(nameof(Image),
                                    typeof(object),
                                    typeof(ActionButton),
                                    new FrameworkPropertyMetadata(defaultValue: null));

    public object Image
    {
        get => GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }

    public ActionButton()
    {
        InitializeComponent();
    }
}

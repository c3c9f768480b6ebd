/*
 * Code-behind for a small tag control that displays a single Text dependency property;
 * CalvelixVirusCard looks it up in its template to forward mouse events.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class VirusTag
{
    /// <summary>
    /// Defaults to string.Empty, so the getter's cast never sees null unless null is assigned
    /// explicitly.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(name: nameof(Text),
                                    propertyType: typeof(string),
                                    ownerType: typeof(VirusTag),
                                    typeMetadata: new FrameworkPropertyMetadata(defaultValue: string.Empty));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public VirusTag()
    {
        InitializeComponent();
    }
}

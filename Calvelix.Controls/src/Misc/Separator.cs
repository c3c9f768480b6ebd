/*
 * Separator control built from its markup that exposes a Title string; no default is registered,
 * so Title stays null until it is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc;

public partial class Separator
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title),
        typeof(string),
        typeof(Separator)
    );

    public Separator()
    {
        InitializeComponent();
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}

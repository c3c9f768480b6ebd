/*
 * Code-behind for a header control that exposes Type, Title and Description as dependency
 * properties, so XAML can bind, style or animate them. They are registered without metadata, so
 * Title and Description start as null and no change callback runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Common.Controls;

public partial class ContentHeader
{
    public ContentHeader()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty TypeProperty =
        DependencyProperty.Register("Type", typeof(ContentHeaderType), typeof(ContentHeader));
    
    public ContentHeaderType Type
    {
        get => (ContentHeaderType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(ContentHeader));
    
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register("Description", typeof(string), typeof(ContentHeader));
    
    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }
}

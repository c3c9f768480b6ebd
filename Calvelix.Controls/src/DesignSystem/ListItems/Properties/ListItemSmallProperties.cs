/*
 * Attached properties for the small list items: title, inverted flag, side content and templates,
 * content after the title, and hover. It mirrors part of ListItemRegularProperties but registers
 * its own separate properties, so a value set through one class is never seen through the other.
 * The small controls set HasHover from this class only. No property inherits. Only IsInverted and
 * HasHover carry metadata, both defaulting to false, so the rest read null until set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.ListItems.Properties;

public static class ListItemSmallProperties
{
    /// <summary>
    /// Registering the name "Title" again is allowed because the owner type differs from
    /// ListItemRegularProperties.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.RegisterAttached(
            "Title",
            typeof(string),
            typeof(ListItemSmallProperties));

    /// <summary>
    /// Null while no title is set.
    /// </summary>
    public static string GetTitle(DependencyObject obj) => (string)obj.GetValue(TitleProperty);

    public static void SetTitle(DependencyObject obj, string value) => obj.SetValue(TitleProperty, value);



    /// <summary>
    /// The explicit false default keeps the unboxing cast in the getter valid when the property is
    /// unset.
    /// </summary>
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.RegisterAttached(
            "IsInverted",
            typeof(bool),
            typeof(ListItemSmallProperties),
            new PropertyMetadata(false));

    public static bool GetIsInverted(DependencyObject obj) => (bool)obj.GetValue(IsInvertedProperty);

    public static void SetIsInverted(DependencyObject obj, bool value) => obj.SetValue(IsInvertedProperty, value);



    /// <summary>
    /// A UIElement can have only one visual parent, so one instance must not be shared between
    /// small items displayed at once.
    /// </summary>
    public static readonly DependencyProperty RightSideContentProperty =
        DependencyProperty.RegisterAttached(
            "RightSideContent",
            typeof(UIElement),
            typeof(ListItemSmallProperties));

    public static UIElement GetRightSideContent(DependencyObject obj) => (UIElement)obj.GetValue(RightSideContentProperty);

    public static void SetRightSideContent(DependencyObject obj, UIElement value) => obj.SetValue(RightSideContentProperty, value);



    /// <summary>
    /// A slot separate from RightSideContent, with its own element and template pair.
    /// </summary>
    public static readonly DependencyProperty RightSideOutsideContentProperty =
        DependencyProperty.RegisterAttached(
            "RightSideOutsideContent",
            typeof(UIElement),
            typeof(ListItemSmallProperties));

    public static UIElement GetRightSideOutsideContent(DependencyObject obj) => (UIElement)obj.GetValue(RightSideOutsideContentProperty);

    public static void SetRightSideOutsideContent(DependencyObject obj, UIElement value) => obj.SetValue(RightSideOutsideContentProperty, value);



    /// <summary>
    /// Template counterpart of RightSideOutsideContent; one template can be reused across many
    /// items.
    /// </summary>
    public static readonly DependencyProperty RightSideOutsideContentTemplateProperty =
        DependencyProperty.RegisterAttached(
            "RightSideOutsideContentTemplate",
            typeof(DataTemplate),
            typeof(ListItemSmallProperties));    

    public static DataTemplate GetRightSideOutsideContentTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(RightSideOutsideContentTemplateProperty);

    public static void SetRightSideOutsideContentTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(RightSideOutsideContentTemplateProperty, value);



    /// <summary>
    /// Template counterpart of RightSideContent.
    /// </summary>
    public static readonly DependencyProperty RightSideContentTemplateProperty =
        DependencyProperty.RegisterAttached(
            "RightSideContentTemplate",
            typeof(DataTemplate),
            typeof(ListItemSmallProperties));

    public static DataTemplate GetRightSideContentTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(RightSideContentTemplateProperty);

    public static void SetRightSideContentTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(RightSideContentTemplateProperty, value);



    /// <summary>
    /// The single-parent rule for elements applies here as well.
    /// </summary>
    public static readonly DependencyProperty LeftSideContentProperty =
        DependencyProperty.RegisterAttached(
            "LeftSideContent",
            typeof(UIElement),
            typeof(ListItemSmallProperties));

    public static UIElement GetLeftSideContent(DependencyObject obj) => (UIElement)obj.GetValue(LeftSideContentProperty);

    public static void SetLeftSideContent(DependencyObject obj, UIElement value) => obj.SetValue(LeftSideContentProperty, value);



    public static readonly DependencyProperty LeftSideContentTemplateProperty =
        DependencyProperty.RegisterAttached(
            "LeftSideContentTemplate",
            typeof(DataTemplate),
            typeof(ListItemSmallProperties));

    public static DataTemplate GetLeftSideContentTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(LeftSideContentTemplateProperty);

    public static void SetLeftSideContentTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(LeftSideContentTemplateProperty, value);



    /// <summary>
    /// This class has no Description property, so this is the only element slot besides the side
    /// content.
    /// </summary>
    public static readonly DependencyProperty PostTitleContentProperty =
        DependencyProperty.RegisterAttached(
            "PostTitleContent",
            typeof(UIElement),
            typeof(ListItemSmallProperties));

    public static UIElement GetPostTitleContent(DependencyObject obj) => (UIElement)obj.GetValue(PostTitleContentProperty);

    public static void SetPostTitleContent(DependencyObject obj, UIElement value) => obj.SetValue(PostTitleContentProperty, value);



    /// <summary>
    /// False by default; ListItemSmallButton and ListItemSmallRadio set it to true in their
    /// constructors, and ListItemSmall sets false explicitly.
    /// </summary>
    public static readonly DependencyProperty HasHoverProperty =
        DependencyProperty.RegisterAttached(
            "HasHover",
            typeof(bool),
            typeof(ListItemSmallProperties),
            new PropertyMetadata(false));

    public static bool GetHasHover(DependencyObject obj) => (bool)obj.GetValue(HasHoverProperty);

    public static void SetHasHover(DependencyObject obj, bool value) => obj.SetValue(HasHoverProperty, value);
}

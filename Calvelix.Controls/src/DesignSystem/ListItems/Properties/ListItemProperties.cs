/*
 * Attached properties that any element can carry to describe a list item. They cover title and
 * description text, optional elements placed left, right, after the title, after the description
 * and as an icon, flags for inversion and hover, and a content order. Each property has static Get
 * and Set accessors that cast the stored value to its registered type, which XAML uses for
 * attribute syntax on any element. The class only stores values: no property registers a change
 * callback.
 */
using Calvelix.Controls.DesignSystem.ListItems.Enums;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.ListItems.Properties;

public static class ListItemProperties
{
    /// <summary>
    /// Defaults to null, so GetTitle returns null until a value is set, and the string cast passes
    /// that null through.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.RegisterAttached("Title", typeof(string),
            typeof(ListItemProperties), new PropertyMetadata(null));
    /// <summary>
    /// obj is dereferenced directly, so passing null throws NullReferenceException rather than
    /// returning a default.
    /// </summary>
    public static string GetTitle(DependencyObject obj) => (string)obj.GetValue(TitleProperty);
    public static void SetTitle(DependencyObject obj, string value) => obj.SetValue(TitleProperty, value);

    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.RegisterAttached("Description", typeof(string),
            typeof(ListItemProperties), new PropertyMetadata(null));
    public static string GetDescription(DependencyObject obj) => (string)obj.GetValue(DescriptionProperty);
    public static void SetDescription(DependencyObject obj, string value) => obj.SetValue(DescriptionProperty, value);

    /// <summary>
    /// The default is a boxed false rather than null, so the unboxing cast in GetIsInverted always
    /// has a bool to read.
    /// </summary>
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.RegisterAttached("IsInverted", typeof(bool), 
            typeof(ListItemProperties), new PropertyMetadata(false));
    public static bool GetIsInverted(DependencyObject obj) => (bool)obj.GetValue(IsInvertedProperty);
    public static void SetIsInverted(DependencyObject obj, bool value) => obj.SetValue(IsInvertedProperty, value);

    /// <summary>
    /// Registered as UIElement, so only elements can be assigned. SetValue with a string or data
    /// object throws ArgumentException, and the getter returns null when nothing is set.
    /// </summary>
    public static readonly DependencyProperty RightSideContentProperty =
        DependencyProperty.RegisterAttached("RightSideContent", typeof(UIElement),
            typeof(ListItemProperties), new PropertyMetadata(null));
    public static UIElement GetRightSideContent(DependencyObject obj) => (UIElement)obj.GetValue(RightSideContentProperty);
    public static void SetRightSideContent(DependencyObject obj, UIElement value) => obj.SetValue(RightSideContentProperty, value);

    public static readonly DependencyProperty LeftSideContentProperty =
        DependencyProperty.RegisterAttached("LeftSideContent", typeof(UIElement),
            typeof(ListItemProperties), new PropertyMetadata(null));
    public static UIElement GetLeftSideContent(DependencyObject obj) => (UIElement)obj.GetValue(LeftSideContentProperty);
    public static void SetLeftSideContent(DependencyObject obj, UIElement value) => obj.SetValue(LeftSideContentProperty, value);

    public static readonly DependencyProperty PostTitleContentProperty =
        DependencyProperty.RegisterAttached("PostTitleContent", typeof(UIElement),
            typeof(ListItemProperties), new PropertyMetadata(null));
    public static UIElement GetPostTitleContent(DependencyObject obj) => (UIElement)obj.GetValue(PostTitleContentProperty);
    public static void SetPostTitleContent(DependencyObject obj, UIElement value) => obj.SetValue(PostTitleContentProperty, value);

    public static readonly DependencyProperty PostDescriptionContentProperty =
        DependencyProperty.RegisterAttached("PostDescriptionContent", typeof(UIElement),
            typeof(ListItemProperties), new PropertyMetadata(null));
    public static UIElement GetPostDescriptionContent(DependencyObject obj) => (UIElement)obj.GetValue(PostDescriptionContentProperty);
    public static void SetPostDescriptionContent(DependencyObject obj, UIElement value) => obj.SetValue(PostDescriptionContentProperty, value);

    public static readonly DependencyProperty IconContentProperty =
        DependencyProperty.RegisterAttached("IconContent", typeof(UIElement),
            typeof(ListItemProperties), new PropertyMetadata(null));
    public static UIElement GetIconContent(DependencyObject obj) => (UIElement)obj.GetValue(IconContentProperty);
    public static void SetIconContent(DependencyObject obj, UIElement value) => obj.SetValue(IconContentProperty, value);

    /// <summary>
    /// Defaults to false, so hover stays off unless an element opts in.
    /// </summary>
    public static readonly DependencyProperty HasHoverProperty =
        DependencyProperty.RegisterAttached("HasHover", typeof(bool),
            typeof(ListItemProperties), new PropertyMetadata(false));
    public static bool GetHasHover(DependencyObject obj) => (bool)obj.GetValue(HasHoverProperty);
    public static void SetHasHover(DependencyObject obj, bool value) => obj.SetValue(HasHoverProperty, value);

    /// <summary>
    /// FrameworkPropertyMetadata is given no flags here, so it behaves like the plain metadata
    /// above: a default of ContentOrder.Default, with no inheritance and no layout invalidation.
    /// </summary>
    public static readonly DependencyProperty ContentOrderProperty =
        DependencyProperty.RegisterAttached("ContentOrder", typeof(ContentOrder),
            typeof(ListItemProperties), new FrameworkPropertyMetadata(ContentOrder.Default));
    public static ContentOrder GetContentOrder(DependencyObject obj) => (ContentOrder)obj.GetValue(ContentOrderProperty);
    public static void SetContentOrder(DependencyObject obj, ContentOrder value) => obj.SetValue(ContentOrderProperty, value);
}

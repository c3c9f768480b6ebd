/*
 * Attached properties shared by the regular list item controls and their styles: text, side and
 * icon content, hover, content order and badge settings. Each static Get and Set pair reads or
 * writes the value on whatever element it is attached to. None of them is registered as
 * inheriting, so a value set on an item is not seen by its children; the copy button, for example,
 * reads Title from itself. HasHover and IsInverted default to false, BadgeVisibility to Visible
 * and ContentOrder to ContentOrder.Default. The properties registered without metadata start at
 * the default of their type.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.ListItems.Enums;
using Calvelix.Controls.Labels;

namespace Calvelix.Controls.DesignSystem.ListItems.Properties;

public static class ListItemRegularProperties
{
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.RegisterAttached(
            "Title",
            typeof(string),
            typeof(ListItemRegularProperties));

    /// <summary>
    /// Returns null while no title has been set, since the property has no default value.
    /// </summary>
    public static string GetTitle(DependencyObject obj) => (string)obj.GetValue(TitleProperty);

    public static void SetTitle(DependencyObject obj, string value) => obj.SetValue(TitleProperty, value);



    /// <summary>
    /// Secondary text, null until set, like Title.
    /// </summary>
    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.RegisterAttached(
            "Description",
            typeof(string),
            typeof(ListItemRegularProperties));

    public static string GetDescription(DependencyObject obj) => (string)obj.GetValue(DescriptionProperty);

    public static void SetDescription(DependencyObject obj, string value) => obj.SetValue(DescriptionProperty, value);



    /// <summary>
    /// The explicit false default means the unboxing cast in the getter succeeds even when nothing
    /// has been set.
    /// </summary>
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.RegisterAttached(
            "IsInverted",
            typeof(bool),
            typeof(ListItemRegularProperties),
            new PropertyMetadata(false));

    public static bool GetIsInverted(DependencyObject obj) => (bool)obj.GetValue(IsInvertedProperty);

    public static void SetIsInverted(DependencyObject obj, bool value) => obj.SetValue(IsInvertedProperty, value);



    /// <summary>
    /// Holds a live element; WPF gives a UIElement only one visual parent, so one instance cannot
    /// be attached to two items shown at the same time.
    /// </summary>
    public static readonly DependencyProperty RightSideContentProperty =
        DependencyProperty.RegisterAttached(
            "RightSideContent",
            typeof(UIElement),
            typeof(ListItemRegularProperties));

    public static UIElement GetRightSideContent(DependencyObject obj) => (UIElement)obj.GetValue(RightSideContentProperty);

    public static void SetRightSideContent(DependencyObject obj, UIElement value) => obj.SetValue(RightSideContentProperty, value);



    /// <summary>
    /// Template counterpart of RightSideContent; unlike an element, one DataTemplate can serve many
    /// items because each use builds fresh elements.
    /// </summary>
    public static readonly DependencyProperty RightSideContentTemplateProperty =
        DependencyProperty.RegisterAttached(
            "RightSideContentTemplate",
            typeof(DataTemplate),
            typeof(ListItemRegularProperties));

    public static DataTemplate GetRightSideContentTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(RightSideContentTemplateProperty);

    public static void SetRightSideContentTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(RightSideContentTemplateProperty, value);



    /// <summary>
    /// Typed as Button, so passing any other element through SetValue fails the property's type
    /// check.
    /// </summary>
    public static readonly DependencyProperty RightSideButtonProperty =
        DependencyProperty.RegisterAttached(
            "RightSideButton",
            typeof(Button),
            typeof(ListItemRegularProperties));

    public static Button GetRightSideButton(DependencyObject obj) => (Button)obj.GetValue(RightSideButtonProperty);

    public static void SetRightSideButton(DependencyObject obj, Button value) => obj.SetValue(RightSideButtonProperty, value);



    /// <summary>
    /// The same single-parent rule as for RightSideContent applies to the element held here.
    /// </summary>
    public static readonly DependencyProperty LeftSideContentProperty =
        DependencyProperty.RegisterAttached(
            "LeftSideContent",
            typeof(UIElement),
            typeof(ListItemRegularProperties));

    public static UIElement GetLeftSideContent(DependencyObject obj) => (UIElement)obj.GetValue(LeftSideContentProperty);

    public static void SetLeftSideContent(DependencyObject obj, UIElement value) => obj.SetValue(LeftSideContentProperty, value);



    /// <summary>
    /// Template counterpart of LeftSideContent, which can be shared between items.
    /// </summary>
    public static readonly DependencyProperty LeftSideContentTemplateProperty =
        DependencyProperty.RegisterAttached(
            "LeftSideContentTemplate",
            typeof(DataTemplate),
            typeof(ListItemRegularProperties));

    public static DataTemplate GetLeftSideContentTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(LeftSideContentTemplateProperty);

    public static void SetLeftSideContentTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(LeftSideContentTemplateProperty, value);



    /// <summary>
    /// Element-valued like the other content slots and null until set.
    /// </summary>
    public static readonly DependencyProperty PostDescriptionContentProperty =
        DependencyProperty.RegisterAttached(
            "PostDescriptionContent",
            typeof(UIElement),
            typeof(ListItemRegularProperties));

    public static UIElement GetPostDescriptionContent(DependencyObject obj) => (UIElement)obj.GetValue(PostDescriptionContentProperty);

    public static void SetPostDescriptionContent(DependencyObject obj, UIElement value) => obj.SetValue(PostDescriptionContentProperty, value);



    /// <summary>
    /// Accepts any UIElement, not only icon types.
    /// </summary>
    public static readonly DependencyProperty IconContentProperty =
        DependencyProperty.RegisterAttached(
            "IconContent",
            typeof(UIElement),
            typeof(ListItemRegularProperties));

    public static UIElement GetIconContent(DependencyObject obj) => (UIElement)obj.GetValue(IconContentProperty);

    public static void SetIconContent(DependencyObject obj, UIElement value) => obj.SetValue(IconContentProperty, value);



    /// <summary>
    /// False by default; ListItemRegularButton and ListItemRegularRadio set it to true in their
    /// constructors, while ListItemRegular sets false explicitly.
    /// </summary>
    public static readonly DependencyProperty HasHoverProperty =
        DependencyProperty.RegisterAttached(
            "HasHover",
            typeof(bool),
            typeof(ListItemRegularProperties),
            new PropertyMetadata(false));

    public static bool GetHasHover(DependencyObject obj) => (bool)obj.GetValue(HasHoverProperty);

    public static void SetHasHover(DependencyObject obj, bool value) => obj.SetValue(HasHoverProperty, value);



    /// <summary>
    /// FrameworkPropertyMetadata is used here only to supply the default, so no layout or
    /// inheritance options are added.
    /// </summary>
    public static readonly DependencyProperty ContentOrderProperty =
        DependencyProperty.RegisterAttached(
            "ContentOrder",
            typeof(ContentOrder),
            typeof(ListItemRegularProperties),
            new FrameworkPropertyMetadata(ContentOrder.Default));

    public static ContentOrder GetContentOrder(DependencyObject obj) => (ContentOrder)obj.GetValue(ContentOrderProperty);

    public static void SetContentOrder(DependencyObject obj, ContentOrder value) => obj.SetValue(ContentOrderProperty, value);



    /// <summary>
    /// Registered without metadata, so an unset badge type reads as the default value of
    /// BadgeState.
    /// </summary>
    public static readonly DependencyProperty BadgeTypeProperty =
        DependencyProperty.RegisterAttached(
            "BadgeType",
            typeof(BadgeState),
            typeof(ListItemRegularProperties));

    public static BadgeState GetBadgeType(DependencyObject obj) => (BadgeState)obj.GetValue(BadgeTypeProperty);

    public static void SetBadgeType(DependencyObject obj, BadgeState value) => obj.SetValue(BadgeTypeProperty, value);



    /// <summary>
    /// Badge label, null until set.
    /// </summary>
    public static readonly DependencyProperty BadgeTextProperty =
        DependencyProperty.RegisterAttached(
            "BadgeText",
            typeof(string),
            typeof(ListItemRegularProperties));

    public static string GetBadgeText(DependencyObject obj) => (string)obj.GetValue(BadgeTextProperty);

    public static void SetBadgeText(DependencyObject obj, string value) => obj.SetValue(BadgeTextProperty, value);



    /// <summary>
    /// Visible by default, so a badge shows unless it is hidden explicitly.
    /// </summary>
    public static readonly DependencyProperty BadgeVisibilityProperty =
        DependencyProperty.RegisterAttached(
            "BadgeVisibility",
            typeof(Visibility),
            typeof(ListItemRegularProperties),
            new FrameworkPropertyMetadata(Visibility.Visible));

    /// <summary>
    /// Returns a Visibility even though the setter below takes a string.
    /// </summary>
    public static Visibility GetBadgeVisibility(DependencyObject obj) => (Visibility)obj.GetValue(BadgeVisibilityProperty);

    /// <summary>
    /// Parses the name ignoring case, so "collapsed" stores Visibility.Collapsed. A numeric string
    /// such as "2" also yields Collapsed, an unknown name throws ArgumentException and null throws
    /// ArgumentNullException. Calling SetValue directly with a Visibility skips this parsing.
    /// </summary>
    public static void SetBadgeVisibility(DependencyObject obj, string value) => obj.SetValue(BadgeVisibilityProperty, System.Enum.Parse(typeof(Visibility), value, true));
}

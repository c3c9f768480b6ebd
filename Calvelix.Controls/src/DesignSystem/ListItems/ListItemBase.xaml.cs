/*
 * Defines a clickable list row as a Button subclass whose text, two flags and five UIElement slots
 * are dependency properties, so a control template can bind to them and callers can set them from
 * XAML, bindings or styles. The static constructor points the default style key at this type, so
 * the row's look comes from a style keyed on ListItemBase and not from Button's style. Each CLR
 * property only wraps GetValue and SetValue on its registered field.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.ListItems
{
    public class ListItemBase : Button
    {
        /// <summary>
        /// Title and Description default to null when never set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ListItemBase), new PropertyMetadata(null));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ListItemBase), new PropertyMetadata(null));
        /// <summary>
        /// IsInverted and HasHover both default to false.
        /// </summary>
        public static readonly DependencyProperty IsInvertedProperty = DependencyProperty.Register("IsInverted", typeof(bool), typeof(ListItemBase), new PropertyMetadata(false));
        /// <summary>
        /// The content slots are registered without metadata, so each defaults to null, the default
        /// for a reference type.
        /// </summary>
        public static readonly DependencyProperty RightSideContentProperty = DependencyProperty.Register("RightSideContent", typeof(UIElement), typeof(ListItemBase));
        public static readonly DependencyProperty LeftSideContentProperty = DependencyProperty.Register("LeftSideContent", typeof(UIElement), typeof(ListItemBase));
        public static readonly DependencyProperty PostTitleContentProperty = DependencyProperty.Register("PostTitleContent", typeof(UIElement), typeof(ListItemBase));
        public static readonly DependencyProperty PostDescriptionContentProperty = DependencyProperty.Register("PostDescriptionContent", typeof(UIElement), typeof(ListItemBase));
        public static readonly DependencyProperty IconContentProperty = DependencyProperty.Register("IconContent", typeof(UIElement), typeof(ListItemBase));
        public static readonly DependencyProperty HasHoverProperty = DependencyProperty.Register("HasHover", typeof(bool), typeof(ListItemBase), new PropertyMetadata(false));
        
        /// <summary>
        /// Keep these wrappers as bare GetValue and SetValue calls: bindings, styles and XAML set
        /// the dependency property directly without calling the setter, so logic added here would
        /// not run in those cases.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
        
        public bool IsInverted
        {
            get { return (bool)GetValue(IsInvertedProperty); }
            set { SetValue(IsInvertedProperty, value); }
        }
        
        public UIElement RightSideContent
        {
            get { return (UIElement)GetValue(RightSideContentProperty); }
            set { SetValue(RightSideContentProperty, value); }
        }
        
        public UIElement LeftSideContent
        {
            get { return (UIElement)GetValue(LeftSideContentProperty); }
            set { SetValue(LeftSideContentProperty, value); }
        }
        
        public UIElement PostTitleContent
        {
            get { return (UIElement)GetValue(PostTitleContentProperty); }
            set { SetValue(PostTitleContentProperty, value); }
        }
        
        public UIElement PostDescriptionContent
        {
            get { return (UIElement)GetValue(PostDescriptionContentProperty); }
            set { SetValue(PostDescriptionContentProperty, value); }
        }
        
        public UIElement IconContent
        {
            get { return (UIElement)GetValue(IconContentProperty); }
            set { SetValue(IconContentProperty, value); }
        }
        
        public bool HasHover
        {
            get { return (bool)GetValue(HasHoverProperty); }
            set { SetValue(HasHoverProperty, value); }
        }

        /// <summary>
        /// Without this override the control would use Button's default style; with it WPF looks up
        /// a style keyed by typeof(ListItemBase), and derived types such as ListItemWithAction
        /// inherit this key unless they override it themselves.
        /// </summary>
        static ListItemBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItemBase), new FrameworkPropertyMetadata(typeof(ListItemBase)));
        }
    }
}

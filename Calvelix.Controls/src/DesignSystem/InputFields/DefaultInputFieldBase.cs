/*
 * Holds the shared state of the input-field controls as dependency properties, so templates and
 * bindings can read and set the label, note, text, length limit, error, watermark, button and
 * focus-on-load settings. Text is the one property with extra logic: its CLR setter keeps
 * IsTextFieldEmpty in step. The two element-valued properties, TextFieldButton and TextField,
 * share a change callback that moves the assigned element into or out of this control's logical
 * tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.InputFields
{
    public class DefaultInputFieldBase : UserControl
    {
        #region Properties

        /// <summary>
        /// A Button supplied from outside; when it is set, OnPropertyChanged makes it a logical
        /// child of this control, so logical-tree lookups such as resource lookups reach it.
        /// </summary>
        public static readonly DependencyProperty TextFieldButtonProperty =
            DependencyProperty.Register("TextFieldButton", typeof(Button), typeof(DefaultInputFieldBase),
                new PropertyMetadata(null,OnPropertyChanged));

        public Button TextFieldButton
        {
            get => (Button)GetValue(TextFieldButtonProperty);
            set => SetValue(TextFieldButtonProperty, value);
        }


        /// <summary>
        /// Any UIElement can go here. Like TextFieldButton, it is adopted as a logical child on
        /// assignment and released when replaced or cleared.
        /// </summary>
        public static readonly DependencyProperty TextFieldProperty =
            DependencyProperty.Register("TextField", typeof(UIElement), typeof(DefaultInputFieldBase),
                new PropertyMetadata(null,OnPropertyChanged));

        public UIElement TextField
        {
            get => (UIElement)GetValue(TextFieldProperty);
            set => SetValue(TextFieldProperty, value);
        }


        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText",
            typeof(string),
            typeof(DefaultInputFieldBase), new PropertyMetadata(""));

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        /// <summary>
        /// Defaults to int.MaxValue, which means no practical limit until a caller sets one.
        /// </summary>
        public static readonly DependencyProperty MaxTextLengthProperty =
            DependencyProperty.Register("MaxTextLength", typeof(int),
                typeof(DefaultInputFieldBase), new PropertyMetadata(int.MaxValue));

        public int MaxTextLength
        {
            get => (int)GetValue(MaxTextLengthProperty);
            set => SetValue(MaxTextLengthProperty, value);
        }


        public static readonly DependencyProperty NoteTextProperty = DependencyProperty.Register("NoteText",
            typeof(string),
            typeof(DefaultInputFieldBase), new PropertyMetadata(""));

        public string NoteText
        {
            get => (string)GetValue(NoteTextProperty);
            set => SetValue(NoteTextProperty, value);
        }


        /// <summary>
        /// Starts true to match the empty default Text; the code here only updates it from the Text
        /// setter.
        /// </summary>
        public static readonly DependencyProperty IsTextFieldEmptyProperty =
            DependencyProperty.Register("IsTextFieldEmpty", typeof(bool),
                typeof(DefaultInputFieldBase), new PropertyMetadata(true));

        public bool IsTextFieldEmpty
        {
            get => (bool)GetValue(IsTextFieldEmptyProperty);
            set => SetValue(IsTextFieldEmptyProperty, value);
        }


        public static readonly DependencyProperty IsWatermarkVisibleProperty =
            DependencyProperty.Register("IsWatermarkVisible", typeof(bool),
                typeof(DefaultInputFieldBase), new PropertyMetadata(true));

        public bool IsWatermarkVisible
        {
            get => (bool)GetValue(IsWatermarkVisibleProperty);
            set => SetValue(IsWatermarkVisibleProperty, value);
        }


        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
                typeof(DefaultInputFieldBase), new FrameworkPropertyMetadata(string.Empty));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            // Assigning Text through this wrapper recomputes IsTextFieldEmpty from the stored
            // value: "" or null gives true, and "a" gives false. Writes that go straight to
            // TextProperty, such as SetValue or a binding, skip this step.
            set
            {
                SetValue(TextProperty, value);
                IsTextFieldEmpty = string.IsNullOrEmpty(Text);
            }
        }


        public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register("IsButtonVisible", typeof(bool),
                typeof(DefaultInputFieldBase), new PropertyMetadata(true));

        public bool IsButtonVisible
        {
            get => (bool)GetValue(IsButtonVisibleProperty);
            set => SetValue(IsButtonVisibleProperty, value);
        }

        public static readonly DependencyProperty FocusOnLoadProperty =
            DependencyProperty.Register("FocusOnLoad", typeof(bool),
                typeof(DefaultInputFieldBase), new PropertyMetadata(false));

        public bool FocusOnLoad
        {
            get => (bool)GetValue(FocusOnLoadProperty);
            set => SetValue(FocusOnLoadProperty, value);
        }
        
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool),
                typeof(DefaultInputFieldBase), new PropertyMetadata(false));

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }
        #endregion
        
        
        
        /// <summary>
        /// Shared change callback for TextFieldButton and TextField. It removes the previous
        /// element from the logical tree before adding the new one, so a replaced element does not
        /// stay a logical child. Setting null only removes, and a null old value only adds.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (DefaultInputFieldBase)d;

            // Eski logical child'ı kaldır
            if (e.OldValue != null)
            {
                element.RemoveLogicalChild(e.OldValue);
            }

            // Yeni logical child'ı ekle
            if (e.NewValue != null)
            {
                element.AddLogicalChild(e.NewValue);
            }
        }
    }
}

/*
 * A ComboBox subclass with label, error and selected-item template properties for its style, plus
 * UI Automation naming. Its automation peer reports the selected value as the element's name and
 * counts as a control element. After each selection change, the logical parent's automation name
 * is set to the combo box's Text. The static constructor makes the control use the default style
 * keyed to this type.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using ComboBox = System.Windows.Controls.ComboBox;

namespace Calvelix.Controls.Input;

public class Dropdown : ComboBox
{
    public static readonly DependencyProperty LabelTextProperty =
        DependencyProperty.Register(nameof(LabelText), typeof(string), typeof(Dropdown));

    public string LabelText
    {
        get => (string)GetValue(LabelTextProperty);
        set => SetValue(LabelTextProperty, value);
    }

    /// <summary>
    /// Defaults to false.
    /// </summary>
    public static readonly DependencyProperty HasErrorProperty =
        DependencyProperty.Register(nameof(HasError), typeof(bool), typeof(Dropdown), new PropertyMetadata(false));

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    public static readonly DependencyProperty SelectedItemTemplateProperty =
        DependencyProperty.Register(nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(Dropdown));

    public DataTemplate SelectedItemTemplate
    {
        get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
        set => SetValue(SelectedItemTemplateProperty, value);
    }

    static Dropdown()
    {
        // Without this override the control would take the ComboBox default style instead of one
        // keyed to Dropdown.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Dropdown), new FrameworkPropertyMetadata(typeof(Dropdown)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new VisibleComboBoxAutomationPeer(this);
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);

        // Runs after the base handler on every selection change, including programmatic ones.
        UpdateParentAutomationName();
    }

    private void UpdateParentAutomationName()
    {
        // Found that address example of automatic to update parent UI Automation Name, section "Reverse Binding" does not work
        // https://learn.microsoft.com/en-us/dotnet/desktop/wpf/advanced/automation-peer-naming
        // There for we need to "manually" 
        if (this.Parent is FrameworkElement parent)
        {
            // Only a FrameworkElement logical parent is updated; without one nothing happens.
            AutomationProperties.SetName(parent, Text);
        }
    }

    private class VisibleComboBoxAutomationPeer : ComboBoxAutomationPeer
    {
        public VisibleComboBoxAutomationPeer(System.Windows.Controls.ComboBox owner)
            : base(owner)
        {
        }


        /// <summary>
        /// Uses the selected value's text as the name, falling back to the base name when there is
        /// no selection or the text is empty.
        /// </summary>
        protected override string GetNameCore()
        {
            var comboBox = (ComboBox)Owner;
            var result = comboBox.SelectedValue?.ToString();
            
            if (string.IsNullOrEmpty(result))
            {
                return base.GetNameCore();
            }
                
            return result;
        }
        
        /// <summary>
        /// Marks the element as a control element so it appears in the control view of the
        /// automation tree.
        /// </summary>
        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}

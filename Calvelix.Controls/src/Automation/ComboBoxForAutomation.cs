/*
 * Reports the combo box's selection to UI Automation in two ways. Its own peer names the element
 * after the selected value. Each selection change copies the displayed text onto the logical
 * parent's automation name. When the parent is not a FrameworkElement, nothing is copied.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Calvelix.Controls.Automation;

public class ComboBoxForAutomation : ComboBox
{
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new VisibleComboBoxAutomationPeer(this);
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        UpdateParentAutomationName();
    }

    private void UpdateParentAutomationName() //copies the selected text to the automation name of the parent element
    {
        if (Parent is FrameworkElement parent) System.Windows.Automation.AutomationProperties.SetName(parent, Text);
    }

    private class VisibleComboBoxAutomationPeer : ComboBoxAutomationPeer
    {
        public VisibleComboBoxAutomationPeer(ComboBox owner) : base(owner)
        {
        }

        protected override string GetNameCore()
        {
            var selectedValue = ((ComboBox)Owner).SelectedValue?.ToString();
            // An empty or null selected value falls back to the base peer's name. A selected value
            // of 42 gives the name "42".
            return string.IsNullOrEmpty(selectedValue) ? base.GetNameCore() : selectedValue;
        }

        protected override bool IsControlElementCore()
        {
            // Keeps the combo box in the control view of the automation tree.
            return true;
        }
    }
}

/*
 * A TextBox that exposes its current text to UI Automation in two ways. Each text change copies
 * Text into the automation Name of its direct logical parent. Its own peer reports the text as its
 * name and counts as a control element.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Calvelix.Controls.Automation;

public class TextBoxForAutomation : TextBox
{
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new VisibleTextBoxAutomationPeer(this);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        UpdateParentAutomationName();
    }

    /// <summary>
    /// Only a FrameworkElement logical parent is updated, and with no such parent nothing happens;
    /// clearing the box sets the parent's name to an empty string.
    /// </summary>
    private void UpdateParentAutomationName()
    {
        if (Parent is FrameworkElement parent)
        {
            AutomationProperties.SetName(parent, Text);
        }
    }

    private class VisibleTextBoxAutomationPeer : TextBoxAutomationPeer
    {
        public VisibleTextBoxAutomationPeer(TextBox owner) : base(owner)
        {
        }

        protected override string GetNameCore()
        {
            var textBox = (TextBox)Owner;
            // Null or empty text falls back to the base peer's name; otherwise the live text is
            // the name.
            return string.IsNullOrEmpty(textBox.Text) ? base.GetNameCore() : textBox.Text;
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}

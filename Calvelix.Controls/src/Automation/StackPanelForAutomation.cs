/*
 * Gives this StackPanel its own FrameworkElementAutomationPeer, so UI Automation clients can see
 * the panel as an element.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Calvelix.Controls.Automation
{
    public class StackPanelForAutomation : StackPanel
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}

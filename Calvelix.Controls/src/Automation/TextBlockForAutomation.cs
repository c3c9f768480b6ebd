/*
 * A TextBlock whose automation peer, created on each request, reports IsControlElement as true, so
 * the text block appears in the control view of UI Automation.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Calvelix.Controls.Automation;

public class TextBlockForAutomation : TextBlock
{
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new VisibleTextBlockAutomationPeer(this);
    }

    private class VisibleTextBlockAutomationPeer : TextBlockAutomationPeer
    {
        public VisibleTextBlockAutomationPeer(TextBlock owner) : base(owner)
        {
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}

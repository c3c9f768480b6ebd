/*
 * Code-behind for a threat row that exposes Click and Expanded events by attaching handlers
 * straight to a check box and an expander found by name in the control's template. Because both
 * lookups go through Template.FindName, handlers must be added after the template has been
 * applied.
 */
using System.Windows;

namespace TelleRen.Quarantine.Views
{
    /// <summary>
    /// Interaction logic for QuarantineThreatView.xaml
    /// </summary>
    public partial class QuarantineThreatView
    {
        public QuarantineThreatView()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler Click
        {
            // Each add or remove looks the check box up again rather than holding a reference.
            add => GetSelectionCheckBox().AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, value);
            remove => GetSelectionCheckBox().RemoveHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, value);
        }

        public event RoutedEventHandler Expanded
        {
            add => GetExpander().AddHandler(System.Windows.Controls.Expander.ExpandedEvent, value);
            remove => GetExpander().RemoveHandler(System.Windows.Controls.Expander.ExpandedEvent, value);
        }

        private System.Windows.Controls.CheckBox GetSelectionCheckBox()
        {
            // The cast throws if the template part named SelectionCheckBox is not a CheckBox.
            return (System.Windows.Controls.CheckBox)Template.FindName("SelectionCheckBox", this);
        }

        private System.Windows.Controls.Expander GetExpander()
        {
            return (System.Windows.Controls.Expander) Template.FindName("ThreatExpander", this);
        }
    }
}

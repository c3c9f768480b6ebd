/*
 * Code-behind for the help settings user control; its parameterless constructor does nothing of
 * its own.
 */
using System.Windows.Controls;
using System.Windows.Shell;
using Calvelix.Settings.ViewModels;

namespace Calvelix.Settings.Views
{
    /// <summary>
    /// Interaction logic for HelpSettingsView.xaml
    /// </summary>
    public partial class HelpSettingsView : UserControl
    {
        public HelpSettingsView()
        {
        }
    }
}

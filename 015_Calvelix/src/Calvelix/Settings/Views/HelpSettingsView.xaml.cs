using System.Windows.Controls;
using System.Windows.Shell;
using Calvelix.Settings.ViewModels;
using Calvelix.WinRT.Abstractions.Common;
using Calvelix.WinRT.Abstractions.Desktop.Extensions;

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

/*
 * Code-behind for the trusted apps management dialog view: only an empty constructor, with no
 * logic or event handlers.
 */
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Dialogs.Antivirus.TrustedApps;

/// <summary>
/// Interaction logic for TrustedAppsManageDialogView.xaml
/// </summary>
public partial class TrustedAppsManageDialogView
{
    public TrustedAppsManageDialogView()
    {
    }
}

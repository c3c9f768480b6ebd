/*
 * Code-behind for the antivirus reminder dialog view, holding only an empty constructor and no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.AntivirusReminder.Observers;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Antivirus.AntivirusReminder;

/// <summary>
/// Interaction logic for AntivirusReminderDialogView.xaml
/// </summary>
public partial class AntivirusReminderDialogView
{
    public AntivirusReminderDialogView()
    {
    }
}

using System.Windows.Controls;

namespace Calvelix.AntivirusReminder.Views;

/// <summary>
/// View for the reminder screen; it carries no code of its own.
/// </summary>
public partial class AntivirusReminderView : UserControl
{ }

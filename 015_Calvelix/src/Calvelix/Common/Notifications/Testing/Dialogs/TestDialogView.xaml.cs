using Calvelix.Common.Notifications.Dialogs.Views;

namespace Calvelix.Common.Notifications.Testing.Dialogs;

public partial class TestDialogView : DialogBase
{
}

/*
 * Error dialog view deriving from DialogBase, with an empty constructor and no handlers.
 */
using System.Windows;
using Calvelix.Common.Notifications.Dialogs.Views;

namespace Calvelix.Features.WebContentBlocker.Views;

public partial class WebContentBlockerErrorDialogView : DialogBase
{
    public WebContentBlockerErrorDialogView()
    {
    }
}

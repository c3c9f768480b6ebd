/*
 * Drives the antivirus badge: an unread message addressed to the antivirus main screen turns it
 * on, and opening that screen turns it off. Messages for other screens and openings of other
 * screens are ignored.
 */
using Caliburn.Micro;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using TelleRen.Scan.ViewModels;
using Calvelix.Routing.Events;

namespace TelleRen.Common.BadgeTriggers;

public class MessagePendingBadgeTrigger :
    BadgeTriggerBase,
    IHandle<UnreadMessage>,
    IHandle<ScreenOpened>
{
    public override ProductType Product => ProductType.Antivirus;

    public Task HandleAsync(UnreadMessage unreadMessage, CancellationToken cancellationToken)
    {
        // Compares the exact Type, so a message naming a subclass of the screen type would not
        // match.
        if (unreadMessage.InScreen != typeof(AntivirusMainViewModel))
        {
            return Task.CompletedTask;
        }

        UpdateStatusTo(true);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
    {
        if (message.NewScreen is not AntivirusMainViewModel)
        {
            return Task.CompletedTask;
        }

        UpdateStatusTo(false);
        return Task.CompletedTask;
    }
}

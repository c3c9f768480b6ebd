/*
 * Relays Windows session lock and unlock notifications to the event aggregator as SessionSwitched
 * messages published on the UI thread. IsLocked is true for a lock and false for an unlock.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Win32;
using Calvelix.Domain.Computer.Events;

namespace Calvelix.Application.EventSubscriptions;

public class SystemStatusEvents
{
    private readonly IEventAggregator _eventAggregator;
    
    public SystemStatusEvents(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public void SubscribeToEvents()
    {
        // SystemEvents is static and this lambda cannot be detached, so the handler stays
        // attached; calling SubscribeToEvents twice would publish each switch twice.
        SystemEvents.SessionSwitch += async (sender, args) => await OnSessionSwitch(sender, args);
    }
    
    private async Task OnSessionSwitch(object sender, SessionSwitchEventArgs e)
    {
        // Other switch reasons, such as remote connects or logoffs, publish nothing.
        switch (e.Reason)
        {
            case SessionSwitchReason.SessionLock:
                await PublishSessionSwitchedEvent(true);
                break;
            case SessionSwitchReason.SessionUnlock:
                await PublishSessionSwitchedEvent(false);
                break;
        }
    }

    private async Task PublishSessionSwitchedEvent(bool isLocked)
    {
       await _eventAggregator.PublishOnUIThreadAsync(new SessionSwitched {IsLocked = isLocked});
    }
}

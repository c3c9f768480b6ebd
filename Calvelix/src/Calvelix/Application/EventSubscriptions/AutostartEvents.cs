/*
 * Republishes OS autostart changes from the autostart manager as StartWithOsChanged messages that
 * carry both the autostart flag and the start-minimized flag.
 */
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Application.EventSubscriptions
{
    public class AutostartEvents : EventBase
    {
        private readonly IAppOsAutoStartManager _autoStartManager;
        private readonly IEventAggregator _eventAggregator;

        public AutostartEvents(IComponentContext context, IAppOsAutoStartManager autoStartManager, IEventAggregator eventAggregator)
            : base(context)
        {
            _autoStartManager = autoStartManager;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Moves to the UI thread before publishing. Each call to this method attaches another
        /// handler.
        /// </summary>
        public override void SubscribeToEvents() => _autoStartManager.OnAutoStartChanged += (_, message) => Execute.OnUIThread(() => _eventAggregator.PublishOnUIThreadAsync(new StartWithOsChanged(message.IsAutoStartOn, message.IsStartMinimized)));
    }
}

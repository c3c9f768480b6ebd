/*
 * Forwards culture changes from the culture controller to the event aggregator as LanguageChanged
 * messages, once SubscribeToEvents has been called.
 */
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Languages;


namespace Calvelix.Application.EventSubscriptions;

public class CultureEvents : EventBase
{
	private readonly ICultureController _cultureController;
	private readonly IEventAggregator _eventAggregator;

	public CultureEvents(IComponentContext context, ICultureController cultureController, IEventAggregator eventAggregator)
		: base(context)
	{
		_cultureController = cultureController;
		_eventAggregator = eventAggregator;
	}

	public override void SubscribeToEvents()
	{
		_cultureController.CultureChanged += delegate(object _, global::System.Globalization.CultureInfo culture)
		{
			// The handler moves onto the UI thread before publishing, and the publish task is
			// discarded, so the handler returns without waiting for subscribers.
			Execute.OnUIThread(delegate
			{
				_eventAggregator.PublishOnUIThreadAsync(new LanguageChanged(culture));
			});
		};
	}
}

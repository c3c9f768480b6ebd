/*
 * Turns shell window notifications and the single-instance bring-to-front signal into aggregator
 * messages. Each handler builds a new message and routes it through the UI-thread executor before
 * publishing, and nothing is forwarded until SubscribeToEvents runs.
 */
using Autofac;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Application.Utilities;
using Calvelix.Domain.Window.Events;
using Calvelix.Utilities;

namespace Calvelix.Application.EventSubscriptions;

public class WindowStateEvents : EventBase
{
	private readonly ShellViewModel _shellViewModel;
	private readonly IEventAggregator _eventAggregator;
	private readonly IUserInterfaceThreadExecutor _uiThreadExecutor;
	
	public WindowStateEvents(ShellViewModel shellViewModel, IComponentContext context, IEventAggregator eventAggregator, IUserInterfaceThreadExecutor uiThreadExecutor) : base(context)
	{
		_shellViewModel = shellViewModel;
		_eventAggregator = eventAggregator;
		_uiThreadExecutor = uiThreadExecutor;
	}

	public override void SubscribeToEvents()
	{
		// WindowStateChanged carries the minimized flag from the shell; the other messages carry
		// no data.
		_shellViewModel.WindowStateChanged += (_, isMinimized) => PublishEvent(new WindowStateChanged(isMinimized));
		_shellViewModel.OnWindowSizeChanged += (_, _) => PublishEvent(new WindowSizeChanged());
		_shellViewModel.AppFocusLost += (_, _) => PublishEvent(new AppFocusLost());
		_shellViewModel.AppFocused += (_, _) => PublishEvent(new AppFocused());
		_shellViewModel.MouseEnteredWindow += (_, _) => PublishEvent(new MouseEnteredWindow());
		// BringToFront is a static event on AppSingleInstance, unlike the shell's instance events
		// above.
		AppSingleInstance.BringToFront += (_, _) => PublishEvent(new AppBroughtToFront());
	}
	
	/// <summary>
	/// The publish is started through the UI-thread executor and its task is discarded with Forget,
	/// so the raising handler does not wait for subscribers.
	/// </summary>
	private void PublishEvent(object message) => _uiThreadExecutor.Execute(() => _eventAggregator.PublishOnUIThreadAsync(message).Forget());
}

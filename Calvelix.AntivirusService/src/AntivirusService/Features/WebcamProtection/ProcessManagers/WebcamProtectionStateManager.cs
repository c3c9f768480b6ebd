/*
 * Relays the webcam protector's state events onto the event aggregator, turning StateChange into
 * WebcamProtectionStateChanged and StateChangeFail into WebcamProtectionStateChangeFailed. It
 * subscribes in its constructor, keeps no reference to the protector and never detaches its
 * handlers.
 */
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
	public class WebcamProtectionStateManager
	{
		private readonly IEventAggregator _eventAggregator;

		public WebcamProtectionStateManager(IWebcamAccessProtector webcamAccessProtector, IEventAggregator eventAggregator)
		{
			_eventAggregator = eventAggregator;

			webcamAccessProtector.StateChanged += StateChanged;
			webcamAccessProtector.StateChangeFailed += StateChangeFailed;
		}

		/// <summary>
		/// Both handlers are async void, so the protector raising the event does not wait for
		/// publishing, and a PublishAsync exception is not returned to it.
		/// </summary>
		private async void StateChanged(StateChange stateChange) =>
			await _eventAggregator.PublishAsync(new WebcamProtectionStateChanged { IsOn = stateChange.IsOn, StatusChangeReason = stateChange.StatusChangeReason });

		private async void StateChangeFailed(StateChangeFail stateChange) =>
			await _eventAggregator.PublishAsync(new WebcamProtectionStateChangeFailed(stateChange.IsOnNow, stateChange.Reason));
	}
}

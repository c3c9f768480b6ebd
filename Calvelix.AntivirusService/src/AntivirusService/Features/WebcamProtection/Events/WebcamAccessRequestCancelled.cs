/*
 * Event with no data, signalling a cancelled webcam access request.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events
{
	public class WebcamAccessRequestCancelled : IEvent
	{
		public WebcamAccessRequestCancelled()
		{
		}
	}
}

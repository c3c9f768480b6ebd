/*
 * Data-less event signalling the webcam protection feature was enabled.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events
{
	public class WebcamProtectionFeatureEnabled : IEvent
	{
		public WebcamProtectionFeatureEnabled()
		{
		}
	}
}

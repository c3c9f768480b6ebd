/*
 * Data-less event signalling the webcam protection feature was disabled.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events
{
	public class WebcamProtectionFeatureDisabled : IEvent
	{
		public WebcamProtectionFeatureDisabled()
		{
		}
	}
}

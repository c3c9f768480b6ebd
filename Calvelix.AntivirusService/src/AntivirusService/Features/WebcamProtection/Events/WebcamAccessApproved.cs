/*
 * Immutable event carrying the app path whose webcam access was approved.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events
{
	public class WebcamAccessApproved : IEvent
	{
		public WebcamAccessApproved(string appPath) => AppPath = appPath;

		public string AppPath { get; }
	}
}

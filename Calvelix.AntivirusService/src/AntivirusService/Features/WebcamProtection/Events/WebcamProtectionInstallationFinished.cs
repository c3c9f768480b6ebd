/*
 * Immutable event describing how a webcam protection install ended. It carries the resulting
 * status, the failure reason, whether webcam devices exist, other antivirus products found and the
 * processes using the webcam. Each value is fixed by the constructor, and the arrays are kept by
 * reference exactly as passed.
 */
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Messaging;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events
{
	public class WebcamProtectionInstallationFinished : IEvent
	{
		/// <summary>
		/// hasWebcamDevices comes third, between the failure reason and the two arrays, so
		/// positional callers must keep that order.
		/// </summary>
		public WebcamProtectionInstallationFinished(
			WebcamProtectionStatus status,
			WebcamProtectionInstallationFailureReason failureReason,
			bool hasWebcamDevices,
			AntivirusProduct[] otherAntivirusProducts,
			ProcessDetails[] processesUsingWebcam)
		{
			Status = status;
			FailureReason = failureReason;
			OtherAntivirusProducts = otherAntivirusProducts;
			ProcessesUsingWebcam = processesUsingWebcam;
			HasWebcamDevices = hasWebcamDevices;
		}

		public WebcamProtectionStatus Status { get; }

		public WebcamProtectionInstallationFailureReason FailureReason { get; }

		public AntivirusProduct[] OtherAntivirusProducts { get; }

		public ProcessDetails[] ProcessesUsingWebcam { get; }

		public bool HasWebcamDevices { get; }
	}
}

/*
 * Answers a webcam-details query by asking the injected device manager whether any webcam devices
 * exist and wrapping that flag in a result.
 */
using System.Threading.Tasks;
using TelleRen.DeviceCommunication.Webcam.Management;
using Calvelix.AntivirusService.Contracts.Models.WebcamProtection;
using Calvelix.AntivirusService.Queries;

namespace Calvelix.AntivirusService.WebcamProtection.Queries
{
	public class WebcamDetailsQueryHandler : IQueryHandler<WebcamDetails>
	{
		private readonly IWebcamDeviceManager webcamDeviceManager;

		public WebcamDetailsQueryHandler(IWebcamDeviceManager webcamDeviceManager)
		{
			this.webcamDeviceManager = webcamDeviceManager;
		}

		public Task<WebcamDetails> Execute()
		{
			bool hasWebcamDevices = this.webcamDeviceManager.HasWebcamDevices();
			WebcamDetails webcamDetails = new WebcamDetails
			{
				HasWebcamDevices = hasWebcamDevices
			};
			// The work is synchronous, so an already completed task is returned rather than
			// starting asynchronous work.
			return Task.FromResult(webcamDetails);
		}
	}
}

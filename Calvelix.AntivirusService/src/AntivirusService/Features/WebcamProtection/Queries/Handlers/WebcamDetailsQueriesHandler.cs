/*
 * Answers a MediatR WebcamDetailsQuery by asking the webcam device manager whether any webcam
 * devices exist and returning that flag in a WebcamDetails. The work is synchronous, so the result
 * comes back as an already completed task and the cancellation token goes unused.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using TelleRen.DeviceCommunication.Webcam.Management;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Queries.Handlers
{
    public class WebcamDetailsQueriesHandler : IRequestHandler<WebcamDetailsQuery, WebcamDetails>
    {
        private readonly IWebcamDeviceManager _webcamDeviceManager;

        public WebcamDetailsQueriesHandler(IWebcamDeviceManager webcamDeviceManager)
        {
            _webcamDeviceManager = webcamDeviceManager;
        }

        public Task<WebcamDetails> Handle(WebcamDetailsQuery request, CancellationToken cancellationToken)
        {
            var hasWebcamDevices = _webcamDeviceManager.HasWebcamDevices();

            return Task.FromResult(new WebcamDetails
            {
                HasWebcamDevices = hasWebcamDevices
            });
        }
    }
}

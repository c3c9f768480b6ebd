/*
 * Exposes webcam protection controls to clients by forwarding each call to the access protector,
 * the setup manager, the privacy settings repository or a MediatR sender for the webcam details
 * query. Start and stop first persist the on-startup preference and then change the protector's
 * live state. The saved choice therefore already reflects the request even if the state change
 * that follows throws.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors;
using Calvelix.AntivirusService.Features.WebcamProtection.Queries;
using Calvelix.AntivirusService.Features.WebcamProtection.Setup;
using TelleRen.Persistence.Contracts.WebcamProtection;
using Calvelix.Utilities;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Hubs
{
	public class WebcamProtectionHub : IWebcamProtectionHubServer
	{
		private readonly IWebcamAccessProtector _webcamAccessProtector;
		private readonly IWebcamProtectionSetupManager _webcamProtectionSetupManager;
		private readonly IPrivacySettingsRepository _privacySettingsRepository;
		private readonly ISender _requestSender;

		public WebcamProtectionHub(
			IWebcamAccessProtector webcamAccessProtector,
			IWebcamProtectionSetupManager webcamProtectionSetupManager,
			IPrivacySettingsRepository privacySettingsRepository,
			ISender requestSender)
		{
			_webcamAccessProtector = webcamAccessProtector;
			_webcamProtectionSetupManager = webcamProtectionSetupManager;
			_privacySettingsRepository = privacySettingsRepository;
			_requestSender = requestSender;
		}

		public Task<WebcamProtectionStatus> GetWebcamProtectionSetupStatus() => _webcamProtectionSetupManager.GetSetupStatus();

		public Task<WebcamDetails> GetWebcamDetails() => _requestSender.Send(new WebcamDetailsQuery());

		/// <summary>
		/// Reads the protector's in-memory flag and wraps it in a completed task; no stored setting
		/// is consulted.
		/// </summary>
		public Task<bool> IsWebcamProtectionOn() => Task.FromResult(_webcamAccessProtector.IsOn);

		/// <summary>
		/// Feature enablement comes from stored settings and is distinct from whether protection is
		/// currently running (IsOn above).
		/// </summary>
		public Task<bool> IsWebcamProtectionFeatureEnabled() => _privacySettingsRepository.IsWebcamProtectionFeatureEnabled();

		public async Task StartWebcamProtection()
		{
			await _privacySettingsRepository.SetShouldEnableWebcamProtectionOnStartup(true);
			await _webcamAccessProtector.Start(ProtectionStatusChangeReason.UserIntent);
		}

		public async Task StopWebcamProtection()
		{
			await _privacySettingsRepository.SetShouldEnableWebcamProtectionOnStartup(false);
			await _webcamAccessProtector.Stop(ProtectionStatusChangeReason.UserIntent);
		}

		/// <summary>
		/// The decision goes straight to the protector, and the hub's task completes without
		/// waiting on SetAccess.
		/// </summary>
		public Task ApproveAccess(string appPath)
		{
			_webcamAccessProtector.SetAccess(appPath, hasAccess: true);
			return Task.CompletedTask;
		}

		public Task ContinueBlocking(string appPath)
		{
			_webcamAccessProtector.SetAccess(appPath, hasAccess: false);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Install runs detached via Forget, so the client's call returns before installation
		/// finishes and the outcome is not reported through this task.
		/// </summary>
		public Task StartInstallation()
		{
			_webcamProtectionSetupManager.Install().Forget();
			return Task.CompletedTask;
		}
	}
}

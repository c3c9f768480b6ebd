/*
 * Decides what happens when the webcam protector reports an access request, and keeps the
 * protector's per-app access in step with the trusted-app store. The constructor hooks four
 * protector events and subscribes to the event aggregator, so an instance starts working as soon
 * as it is built. A request from a trusted path is allowed at once. Any other request is
 * republished as WebcamAccessRequested with a display name for the prompt. Approvals, blocks and
 * cancellations become aggregator events, and trusted-list edits reach the protector only while it
 * is on, with the full list pushed again each time protection turns on.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using TelleRen.Persistence.Contracts.WebcamProtection;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors;
using TelleRen.DeviceCommunication.Webcam.Management;
using Calvelix.Utilities;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.UserApps;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
    public class WebcamAccessManager : IHandle<TrustedAppsChanged>, IHandle<WebcamProtectionStateChanged>
    {
        private readonly ITrustedAppRepository _trustedAppRepository;
        private readonly IWebcamAccessProtector _webcamAccessProtector;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserAppsProvider _userAppsProvider;
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public WebcamAccessManager(
            ITrustedAppRepository trustedAppRepository,
            IWebcamAccessProtector webcamAccessProtector,
            IUserAppsProvider userAppsProvider,
            IEventAggregator eventAggregator)
        {
            _trustedAppRepository = trustedAppRepository;
            _webcamAccessProtector = webcamAccessProtector;
            _eventAggregator = eventAggregator;
            _userAppsProvider = userAppsProvider;

            // These handlers are async void, so the protector's raise call returns at the
            // handler's first incomplete await, and the outcome is applied or published after
            // that.
            webcamAccessProtector.AccessRequested += OnWebcamAccessRequested;
            webcamAccessProtector.AccessRequestCancelled += OnWebcamAccessRequestCancelled;
            webcamAccessProtector.AccessRequestApproved += OnAccessRequestApproved;
            webcamAccessProtector.AccessRequestBlocked += OnAccessRequestBlocked;

            eventAggregator.Subscribe(this);
        }

        public async Task HandleAsync(TrustedAppsChanged message, CancellationToken cancellationToken)
        {
            // Edits made while protection is off are skipped here. They still take effect, because
            // turning protection on pushes the whole stored list through the state handler below.
            if (!_webcamAccessProtector.IsOn)
            {
                return;
            }

            // Removals run before additions, so a path that appears in both lists ends up with
            // access set to true.
            await HandleRemovedTrustedApps(message);
            await HandleAddedTrustedApps(message);
        }

        public async Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
        {
            if (!message.IsOn)
            {
                return;
            }

            // Trusted apps are read fresh from the repository and passed as a lazy projection,
            // which is enumerated whenever the protector walks it.
            var trustedApps = await _trustedAppRepository.GetTrustedApps();
            var trustedAppPaths = trustedApps.Select(r => r.AppPath);
            _webcamAccessProtector.KeepAccessForApps(trustedAppPaths);
        }

        private Task HandleRemovedTrustedApps(TrustedAppsChanged message)
        {
            if (!message.RemoveTrustedApps.Any())
            {
                return Task.CompletedTask;
            }

            var removeAppPaths = message.RemoveTrustedApps.Select(a => a.AppPath).ToArray();
            _webcamAccessProtector.RemoveAccessForApps(removeAppPaths);

            return Task.CompletedTask;
        }

        /// <summary>
        /// A repository hit by path means the app is trusted, so no prompt is raised. A null result
        /// means it is untrusted.
        /// </summary>
        private async void OnWebcamAccessRequested(Protectors.Models.AccessRequest request)
        {
            var trustedApp = await _trustedAppRepository.GetTrustedAppByPath(request.AppPath);

            var isTrustedApp = trustedApp != null;
            if (!isTrustedApp)
            {
                _logger.WebcamRequestInfo("App is not in a trusted list, requesting access", appPath: request.AppPath);
                await NotifyWebcamAccessRequested(request);

                return;
            }

            _logger.WebcamRequestInfo("App is in a trusted list, allowing access", appPath: request.AppPath);
            // Access is set using the path stored in the repository record, not the one carried by
            // the request.
            _webcamAccessProtector.SetAccess(trustedApp.AppPath, true);
        }

        private Task HandleAddedTrustedApps(TrustedAppsChanged message)
        {
            if (!message.AddedTrustedApps.Any())
            {
                return Task.CompletedTask;
            }

            var addedAppPaths = message.AddedTrustedApps.Select(a => a.AppPath).ToList();
            foreach (var appPath in addedAppPaths)
            {
                _webcamAccessProtector.SetAccess(appPath, true);
            }

            return Task.CompletedTask;
        }

        private async void OnWebcamAccessRequestCancelled()
        {
            await _eventAggregator.PublishAsync(new WebcamAccessRequestCancelled());
        }

        private async void OnAccessRequestApproved(Protectors.Models.AccessRequest request)
        {
            await _eventAggregator.PublishAsync(new WebcamAccessApproved(request.AppPath));
        }

        private async void OnAccessRequestBlocked(Protectors.Models.AccessRequest request)
        {
            // Blocked events carry the resolved display name as well as the raw path, as requested
            // events do.
            var appName = await GetAppName(request.AppPath);

            await _eventAggregator.PublishAsync(new WebcamAccessBlocked
            {
                AppName = appName,
                AppPath = request.AppPath,
                IsAppUnknown = request.IsAppUnknown,
            });
        }

        private async Task NotifyWebcamAccessRequested(Protectors.Models.AccessRequest request)
        {
            var appName = await GetAppName(request.AppPath);

            await _eventAggregator.PublishAsync(new WebcamAccessRequested
            {
                AppName = appName,
                AppPath = request.AppPath,
                CommandLine = request.CommandLine,
                IsAppUnknown = request.IsAppUnknown,
            });
        }

        private async Task<string> GetAppName(string appPath)
        {
            // The file name is the fallback. For example, a path of C:\Apps\cam.exe yields cam.exe
            // when the provider returns no app, returns an app without a name, or throws.
            var defaultName = Path.GetFileName(appPath);

            try
            {
                var result = await _userAppsProvider.GetAppByPath(appPath);
                return result?.Name ?? defaultName;
            }
            catch (Exception)
            {
                return defaultName;
            }
        }
    }
}

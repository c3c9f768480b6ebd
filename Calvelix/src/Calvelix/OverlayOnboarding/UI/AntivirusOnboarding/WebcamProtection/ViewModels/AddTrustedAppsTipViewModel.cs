/*
 * Tip view model for the webcam protection step. On initialization it asks the webcam protection
 * client whether webcam devices exist and exposes the answer for binding. Its primary action opens
 * the trusted apps screen through the app navigator.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.TrustedApps.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.OverlayOnboarding.Service;
using Calvelix.OverlayOnboarding.UI.Base;

namespace Calvelix.OverlayOnboarding.UI.AntivirusOnboarding.WebcamProtection.ViewModels
{
    public class AddTrustedAppsTipViewModel : OverlayOnboardingTip
    {
        private readonly IWebcamProtectionClient _webcamProtectionClient;
        private readonly IAppNavigator _appNavigator;
        private bool _hasWebcamDevices;

        public AddTrustedAppsTipViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            IOverlayOnboardingService overlayOnboardingService, IWebcamProtectionClient webcamProtectionClient,
            IAppNavigator appNavigator)
            : base(eventAggregator, analyticsController, overlayOnboardingService)
        {
            _webcamProtectionClient = webcamProtectionClient;
            _appNavigator = appNavigator;
        }

        public bool HasWebcamDevices
        {
            get => _hasWebcamDevices;
            // Set raises change notification, so the view updates once the asynchronous
            // initialization has filled this in.
            set => Set(ref _hasWebcamDevices, value);
        }

        /// <summary>
        /// Exposed as a delegate so the view can bind and invoke it, and each read returns a new
        /// delegate over OpenTrustedApps.
        /// </summary>
        public Func<Task> PrimaryAction => OpenTrustedApps;

        protected override async Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // ValueOrDefault yields null when the call has no value, and the null check on the
            // next line then turns a null result into false.
            var webcamDetails = (await _webcamProtectionClient.GetWebcamDetails()).ValueOrDefault;
            HasWebcamDevices = webcamDetails?.HasWebcamDevices ?? false;
        }

        private async Task OpenTrustedApps()
        {
            await _appNavigator.OpenScreen<TrustedAppsViewModel>();
        }
    }
}

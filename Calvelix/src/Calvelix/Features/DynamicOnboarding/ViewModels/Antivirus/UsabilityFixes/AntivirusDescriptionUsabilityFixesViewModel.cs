/*
 * Drives the antivirus intro screen and decides where the primary command leads. If another
 * antivirus product is detected or the system is not compatible, it simply moves to the next
 * screen. If setup is not needed, it requests a quick scan and moves on. Otherwise it starts
 * installation and leaves navigation to the AntivirusSetupStarted handler. Activation sends a
 * "view" event and sets IsAntivirusInstalled from the same setup check. Events go under
 * "av_intro_screen".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Reactive.Bindings;
using Calvelix.Application.Commands;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus.UsabilityFixes
{
    public class AntivirusDescriptionUsabilityFixesViewModel : OnboardingFeatureBaseViewModel, IHandle<AntivirusSetupStarted>, IDisposable
    {
        private readonly IAntivirusOnboardingService _antivirusOnboardingService;
        private readonly IAntivirusProductsProvider _antivirusProductsProvider;
        private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

        public IReactiveProperty<bool> IsAntivirusInstalled { get; } = new ReactivePropertySlim<bool>();

        /// <summary>
        /// Holds a single command, which publishes a browser message for the root-certificate link.
        /// </summary>
        public IReadOnlyList<ICommand> LinkCommands { get; }

        public AntivirusDescriptionUsabilityFixesViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IAntivirusOnboardingService antivirusOnboardingService,
            IOnboardingScreenService onboardingScreenService,
            IAntivirusProductsProvider antivirusProductsProvider,
            IAntivirusCompatibilityChecker antivirusCompatibilityChecker) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _antivirusOnboardingService = antivirusOnboardingService;
            _antivirusProductsProvider = antivirusProductsProvider;
            _antivirusCompatibilityChecker = antivirusCompatibilityChecker;

            LinkCommands = new List<ICommand>
            {
                new RelayCommand(ShowRootCertificateImportance)
            };
        }

        public void Dispose()
        {
            IsAntivirusInstalled.Dispose();
        }

        public async Task HandleAsync(AntivirusSetupStarted message, CancellationToken cancellationToken)
        {
            // The move forward after starting installation happens here, not in PrimaryCommand.
            await PublishMessageSilently(new NextScreen());
        }

        public override async Task PrimaryCommand()
        {
            SendAntivirusIntroScreenEvent("scan_device");

            // Either condition bypasses the setup query and any installation, and publishes the
            // next screen directly.
            if (ContainsOtherAntivirusProducts() || !IsAntivirusSupported())
            {
                await PublishMessageSilently(new NextScreen());
                return;
            }

            // When setup does not need to start, a quick scan is requested and the flow moves on
            // without installing.
            if (!await ShouldStartSetup())
            {
                await _antivirusOnboardingService.StartQuickScanIfSetupNotInProgress();
                await PublishMessageSilently(new NextScreen());
                return;
            }

            // No NextScreen is published here. The move forward comes from HandleAsync when
            // AntivirusSetupStarted arrives.
            await _antivirusOnboardingService.StartAntivirusInstallation();
        }

        public override async Task Activate()
        {
            SendAntivirusIntroScreenEvent("view");
            // True when setup does not need to start. The service is queried on every activation,
            // so the value can change between visits.
            IsAntivirusInstalled.Value = await ShouldStartSetup() is false;
            await base.Activate();
        }

        public override Task AfterSecondaryCommand()
        {
            SendAntivirusIntroScreenEvent("skip_antivirus");
            return Task.CompletedTask;
        }

        public override Task AfterExitCommand()
        {
            SendAntivirusIntroScreenEvent("exit_setup");
            return Task.CompletedTask;
        }

        /// <summary>
        /// The command parameter is ignored. Because the method is async void, the command does not
        /// wait for the message to be published.
        /// </summary>
        private async void ShowRootCertificateImportance(object obj)
        {
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.RootCertificateImportance));
        }

        private bool ContainsOtherAntivirusProducts()
        {
            // A non-empty product list from the provider is enough to route past setup.
            return _antivirusProductsProvider.GetAntivirusProducts().Any();
        }

        private async Task<bool> ShouldStartSetup()
        {
            return await _antivirusOnboardingService.ShouldStartSetup();
        }

        private bool IsAntivirusSupported()
        {
            return _antivirusCompatibilityChecker.IsAntivirusCompatible();
        }

        private void SendAntivirusIntroScreenEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "av_intro_screen", Label = label }).Forget();
        }
    }
}

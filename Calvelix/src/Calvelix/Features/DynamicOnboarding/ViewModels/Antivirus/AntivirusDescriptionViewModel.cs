/*
 * Drives the antivirus intro screen. It logs analytics for view, scan, skip and exit, and on the
 * primary action it chooses between moving ahead, requesting a quick scan, or starting the
 * antivirus installation. Before any setup it checks for other installed antivirus products and
 * for compatibility, then asks the onboarding service whether setup should start. It moves to the
 * next screen by publishing NextScreen, either directly from PrimaryCommand or from HandleAsync
 * when an AntivirusSetupStarted message arrives. A single link command publishes a browser request
 * for the root certificate page.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Application.Commands;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus;

public class AntivirusDescriptionViewModel : OnboardingFeatureBaseViewModel, IHandle<AntivirusSetupStarted>
{
    private readonly IAntivirusOnboardingService _antivirusOnboardingService;
    private readonly IAntivirusProductsProvider _antivirusProductsProvider;
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

    public AntivirusDescriptionViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAntivirusOnboardingService antivirusOnboardingService,
        IOnboardingScreenService onboardingScreenService,
        IAntivirusProductsProvider antivirusProductsProvider,
        IAntivirusCompatibilityChecker antivirusCompatibilityChecker)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _antivirusOnboardingService = antivirusOnboardingService;
        _antivirusProductsProvider = antivirusProductsProvider;
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        // This list has one entry, which publishes a ShowBrowserMessage for the root certificate
        // importance link.
        LinkCommands = [new RelayCommand(ShowRootCertificateImportance)];
    }
    
    public IReadOnlyList<ICommand> LinkCommands { get; }

    /// <summary>
    /// The installation branch of PrimaryCommand publishes no NextScreen itself, so this handler is
    /// what moves the flow on once setup has started.
    /// </summary>
    public async Task HandleAsync(AntivirusSetupStarted message, CancellationToken cancellationToken)
    {
        await PublishMessageSilently(new NextScreen());
    }

    public override async Task PrimaryCommand()
    {
        SendAntivirusIntroScreenEvent("scan_device");
        
        // If any other antivirus product is detected, the compatibility check is not run. In
        // either case no installation is attempted and the flow simply advances.
        if (ContainsOtherAntivirusProducts() || !IsAntivirusSupported())
        {
            await PublishMessageSilently(new NextScreen());
            return;
        }
        
        // For example, if setup is not needed, a quick scan is requested and the screen advances
        // at once. The service decides whether a setup is already in progress.
        if (!await ShouldStartSetup())
        {
            await _antivirusOnboardingService.StartQuickScanIfSetupNotInProgress();
            await PublishMessageSilently(new NextScreen());
            return;
        }
        
        await _antivirusOnboardingService.StartAntivirusInstallation();
    }
    
    public override Task Activate()
    {
        SendAntivirusIntroScreenEvent("view");
        return base.Activate();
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
    
    private async void ShowRootCertificateImportance(object obj)
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.RootCertificateImportance));
    }

    private bool ContainsOtherAntivirusProducts()
    {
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

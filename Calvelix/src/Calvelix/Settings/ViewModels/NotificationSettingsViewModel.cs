/*
 * Builds the notification settings screen as groups of notification categories that can be
 * switched on or off. InitializeAsync reads every category's enabled flag once from the settings
 * provider. It then fills the general, VPN and antivirus groups, setting the VPN and antivirus
 * groups to null when those features are unavailable. ChangeNotificationCategoryStatusTo only
 * forwards a toggle to the status updater and never touches a model itself. Model flags change
 * only when a NotificationCategoryStateChanged message reaches HandleAsync, which routes it to the
 * group that holds that category type.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Testing.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Infrastructure.Antivirus.Setup;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CustomNotifications = Calvelix.Common.Notifications.CustomNotifications;

namespace Calvelix.Settings.ViewModels;

/// <summary>
/// Receives NotificationCategoryStateChanged messages through Caliburn.Micro's IHandle contract, so
/// category flags can change while the screen is shown.
/// </summary>
public class NotificationSettingsViewModel : AppScreen, IWithHeader, IHandle<NotificationCategoryStateChanged>
{
    private readonly CustomNotifications.Providers.INotificationSettingsProvider _notificationSettingsProvider;
    private readonly CustomNotifications.Configurators.INotificationCategoryStatusUpdater _notificationCategoryStatusUpdater;
    private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

    public NotificationSettingsViewModel(IEventAggregator eventAggregator,
                                         CustomNotifications.Providers.INotificationSettingsProvider notificationSettingsProvider,
                                         CustomNotifications.Configurators.INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
                                         IAnalyticsController analyticsController,
                                         IAntivirusSetupProcessManager antivirusSetupProcessManager,
                                         IFeatureAvailabilityProvider featureAvailabilityProvider,
                                         IAntivirusCompatibilityChecker compatibilityChecker,
                                         TestNotificationTriggerViewModel testNotificationTriggerViewModel) : base(eventAggregator,
                                                                                                                   analyticsController)
    {
        TestNotificationTriggerViewModel = testNotificationTriggerViewModel;
        _antivirusCompatibilityChecker = compatibilityChecker;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _notificationSettingsProvider = notificationSettingsProvider;
        _notificationCategoryStatusUpdater = notificationCategoryStatusUpdater;
        _antivirusSetupProcessManager = antivirusSetupProcessManager;
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(nameof(Texts.NotificationSettings_Title))
        };
    }

    public TestNotificationTriggerViewModel TestNotificationTriggerViewModel { get; }
    /// <summary>
    /// Each group stays null until InitializeAsync fills it, and the VPN and antivirus groups stay
    /// null whenever their availability checks fail.
    /// </summary>
    public IEnumerable<NotificationCategoryModel>? GeneralSettings { get; set; }
    public IEnumerable<NotificationCategoryModel>? VpnSettings { get; set; }
    public IEnumerable<NotificationCategoryModel>? AlternativeIdSettings { get; set; }
    public IEnumerable<NotificationCategoryModel>? AvSettings { get; set; }
    public IEnumerable<NotificationCategoryModel>? AlertSettings { get; set; }
    public IEnumerable<NotificationCategoryModel>? SearchSettings { get; set; }

    /// <summary>
    /// Runs synchronously and returns an already completed task; category types not listed in the
    /// switch are ignored.
    /// </summary>
    public Task HandleAsync(NotificationCategoryStateChanged message, CancellationToken cancellationToken)
    {
        // Example: a VpnAutoConnected message with IsEnabled false is looked up in VpnSettings; if
        // VPN was unavailable, VpnSettings is null and nothing changes.
        switch (message.CategoryType)
        {
            case NotificationCategoryType.Onboarding:
                UpdateNotificationCategory(GeneralSettings, message);
                break;

            case NotificationCategoryType.VpnUnsecureNetworkDetected:
            case NotificationCategoryType.VpnTrustedNetworkJoined:
            case NotificationCategoryType.VpnAutoConnected:
                UpdateNotificationCategory(VpnSettings, message);
                break;

            case NotificationCategoryType.AvFullScanStartingSoon:
            case NotificationCategoryType.AvPauseEndingSoon:
                UpdateNotificationCategory(AvSettings, message);
                break;
        }

        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Returns early when the model already has the requested state, so UpdateAndResetTimesClosed
    /// is not called for a click that changes nothing.
    /// </summary>
    public async Task ChangeNotificationCategoryStatusTo(NotificationCategoryModel notificationCategory,
                                                         bool isEnabled)
    {
        if (notificationCategory.IsEnabled == isEnabled)
        {
            return;
        }

        await _notificationCategoryStatusUpdater.UpdateAndResetTimesClosed(notificationCategory.CategoryType,
                                                                           isEnabled);
    }

    /// <summary>
    /// All three groups are built from the same dictionary snapshot; the general group needs no
    /// availability check, so it is built first and without awaiting.
    /// </summary>
    internal override async Task InitializeAsync()
    {
        var notificationCategories = await _notificationSettingsProvider.GetAll();
        RefreshGeneralSettings(notificationCategories);
        await RefreshVpnSettings(notificationCategories);
        await RefreshAvSettings(notificationCategories);
    }

    /// <summary>
    /// Auto-properties raise no change notification themselves, so each refresh method calls
    /// NotifyOfPropertyChange after replacing its collection.
    /// </summary>
    private void RefreshGeneralSettings(Dictionary<NotificationCategoryType, bool> notificationCategories)
    {
        GeneralSettings = new[]
        {
            CreateNotificationCategoryModel(Texts.NotificationSettings_GeneralSection_HelpSettingUp_Title,
                                            Texts.NotificationSettings_GeneralSection_HelpSettingUp_Description,
                                            NotificationCategoryType.Onboarding,
                                            notificationCategories)
        };

        NotifyOfPropertyChange(nameof(GeneralSettings));
    }

    private async Task RefreshVpnSettings(Dictionary<NotificationCategoryType, bool> notificationCategories)
    {
        // Assigning null rather than an empty array lets a missing VPN feature be told apart from
        // a VPN section with no entries.
        var isVpnAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Vpn);

        VpnSettings = isVpnAvailable
            ? new[]
            {
                CreateNotificationCategoryModel(Texts.NotificationSettings_VpnSection_UnsecureNetworkDected_Title,
                                                Texts.NotificationSettings_VpnSection_UnsecureNetworkDected_Description,
                                                NotificationCategoryType.VpnUnsecureNetworkDetected,
                                                notificationCategories),
                CreateNotificationCategoryModel(Texts.NotificationSettings_VpnSection_TrustedNetworkJoined_Title,
                                                Texts.NotificationSettings_VpnSection_TrustedNetworkJoined_Description,
                                                NotificationCategoryType.VpnTrustedNetworkJoined,
                                                notificationCategories),
                CreateNotificationCategoryModel(Texts.NotificationSettings_VpnSection_VpnAutoConnected_Title,
                                                Texts.NotificationSettings_VpnSection_VpnAutoConnected_Description,
                                                NotificationCategoryType.VpnAutoConnected,
                                                notificationCategories)
            }
            : null;

        NotifyOfPropertyChange(nameof(VpnSettings));
    }

    private async Task RefreshAvSettings(Dictionary<NotificationCategoryType, bool> notificationCategories)
    {
        // The && chain short-circuits: the synchronous compatibility check runs first, the setup
        // check is awaited only on a compatible system, and feature availability is queried only
        // when no setup is required.
        var isAvAvailable = _antivirusCompatibilityChecker.IsAntivirusCompatible()
                         && !await _antivirusSetupProcessManager.IsSetupRequired()
                         && await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);

        AvSettings = isAvAvailable
            ? new[]
            {
                CreateNotificationCategoryModel(Texts.NotificationSettings_AntivirusSection_FullScanStartingSoon_Title,
                                                Texts.NotificationSettings_AntivirusSection_FullScanStartingSoon_Description,
                                                NotificationCategoryType.AvFullScanStartingSoon,
                                                notificationCategories),
                CreateNotificationCategoryModel(Texts.NotificationSettings_AntivirusSection_PauseEndingSoon_Title,
                                                Texts.NotificationSettings_AntivirusSection_PauseEndingSoon_Description,
                                                NotificationCategoryType.AvPauseEndingSoon,
                                                notificationCategories)
            }
            : null;

        NotifyOfPropertyChange(nameof(AvSettings));
    }

    /// <summary>
    /// Flips the flag on the existing model instance instead of rebuilding the group, so the
    /// collection property itself raises no change notification here.
    /// </summary>
    private static void UpdateNotificationCategory(IEnumerable<NotificationCategoryModel>? availableCategories,
                                                   NotificationCategoryStateChanged message)
    {
        // The null-conditional covers a group that was never built; FirstOrDefault returns null
        // when the category is not in the group.
        var notificationCategoryModel =
            availableCategories?.FirstOrDefault(category => category.CategoryType == message.CategoryType);
        if (notificationCategoryModel == null)
        {
            return;
        }

        notificationCategoryModel.IsEnabled = message.IsEnabled;
    }

    private static NotificationCategoryModel CreateNotificationCategoryModel(string title,
                                                                             string description,
                                                                             NotificationCategoryType notificationCategoryType,
                                                                             Dictionary<NotificationCategoryType, bool> notificationCategories)
    {
        // A category missing from the stored dictionary shows as disabled; for example, a
        // dictionary without AvPauseEndingSoon yields IsEnabled false for that entry.
        return new NotificationCategoryModel
        {
            Title = title,
            Description = description,
            CategoryType = notificationCategoryType,
            IsEnabled = notificationCategories.GetValueOrDefault(notificationCategoryType, false)
        };
    }
}

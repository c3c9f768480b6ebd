/*
 * Drives a test panel that publishes notification messages on demand. The constructor builds five
 * option lists from enum members, preselects the first entry of each, and takes an injected AV
 * setup-result trigger view model that it exposes and later disposes. The custom and generic
 * commands both run Show and differ only in the IsGeneric flag; the concrete command asks
 * ConcreteNotificationTypeToMessageMapper for a message built from the selected type. Every
 * message goes through the same event aggregator, and each publish path can be held back by its
 * own five-second delay toggle.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Reactive.Bindings;
using Calvelix.Application;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Options;
using Calvelix.Common.Notifications.Testing.Events;
using Calvelix.Common.Notifications.Testing.Mappers;
using Calvelix.Common.Notifications.Testing.Models;
using Calvelix.Domain.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Common.Notifications.Testing.ViewModels;

public class TestNotificationTriggerViewModel : AppScreen, IDisposable
{
    /// <summary>
    /// This is the same aggregator instance passed to the base class, so messages from this class
    /// and from the child view model reach the same subscribers.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;

    public TestNotificationTriggerViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        TestAvSetupResultNotificationTriggerViewModel avSetupResultNotificationTriggerViewModel,
        NotificationOptions notificationOptions) :
        base(eventAggregator, analyticsController)
    {
        // The child view model is owned here: Dispose below also disposes it.
        AvSetupResultNotificationTriggerViewModel = avSetupResultNotificationTriggerViewModel;
        _eventAggregator = eventAggregator;

        NotificationCategories = GetNotificationCategories();
        SelectedCategory = new ReactiveProperty<TestNotificationCategoryModel>(NotificationCategories.First());

        NotificationTypes = GetNotificationTypes();
        SelectedType = new ReactiveProperty<TestNotificationTypeModel>(NotificationTypes.First());

        ProductTypes = GetProductTypes();
        SelectedProductType = new ReactiveProperty<TestProductTypeModel>(ProductTypes.First());

        ConcreteNotificationTypes = GetConcreteNotificationTypes();
        SelectedConcreteNotificationType = new ReactiveProperty<TestConcreteNotificationTypeModel>(ConcreteNotificationTypes.First());

        UserNotifierBehaviors = GetUserNotifierBehaviors();
        SelectedUserNotifierBehavior = new ReactiveProperty<TestUserNotifierBehaviorModel>(UserNotifierBehaviors.First());

        // The flag is copied once at construction, so a later change to the options is not
        // reflected.
        IsTestNotificationTriggerEnabled = notificationOptions.IsTestNotificationTriggerEnabled;

        // The custom and generic commands share AnyCommandsRunning as their canExecute, so neither
        // can start while the other is running; the concrete command only blocks its own re-entry.
        ShowCustomNotificationCommand = new AsyncRelayCommand(async () => await Show(isGeneric: false), () => !AnyCommandsRunning);
        ShowGenericNotificationCommand = new AsyncRelayCommand(async () => await Show(isGeneric: true), () => !AnyCommandsRunning);
        ShowConcreteNotificationCommand = new AsyncRelayCommand(ShowConcrete, () => !ShowConcreteNotificationCommand.IsRunning);
    }

    public bool IsTestNotificationTriggerEnabled { get; }

    public AsyncRelayCommand ShowCustomNotificationCommand { get; }
    public AsyncRelayCommand ShowGenericNotificationCommand { get; }
    public AsyncRelayCommand ShowConcreteNotificationCommand { get; set; }

    public IEnumerable<TestNotificationCategoryModel> NotificationCategories { get; }
    public IEnumerable<TestNotificationTypeModel> NotificationTypes { get; }
    public IEnumerable<TestProductTypeModel> ProductTypes { get; }
    public IEnumerable<TestConcreteNotificationTypeModel> ConcreteNotificationTypes { get; }
    public IEnumerable<TestUserNotifierBehaviorModel> UserNotifierBehaviors { get; }

    public IReactiveProperty<TestUserNotifierBehaviorModel> SelectedUserNotifierBehavior { get; set; }

    public IReactiveProperty<TestNotificationCategoryModel> SelectedCategory { get; set; }
    public IReactiveProperty<TestNotificationTypeModel> SelectedType { get; set; }
    public IReactiveProperty<TestProductTypeModel> SelectedProductType { get; set; }
    public IReactiveProperty<TestConcreteNotificationTypeModel> SelectedConcreteNotificationType { get; set; }

    /// <summary>
    /// Only Show reads this toggle; ShowConcrete uses IsDelayedConcreteNotification instead.
    /// </summary>
    public IReactiveProperty<bool> IsDelayedNotification { get; set; } = new ReactiveProperty<bool>();

    public IReactiveProperty<bool> IsTurnOffEnabled { get; set; } = new ReactiveProperty<bool>();

    public IReactiveProperty<bool> IsDelayedConcreteNotification { get; set; } = new ReactiveProperty<bool>();

    public IReactiveProperty<bool> IsDelayedAvSetupNotification { get; set; } = new ReactiveProperty<bool>();

    public TestAvSetupResultNotificationTriggerViewModel AvSetupResultNotificationTriggerViewModel { get; }

    /// <summary>
    /// Only the custom and generic commands are checked here; a running concrete command does not
    /// block them.
    /// </summary>
    private bool AnyCommandsRunning => ShowCustomNotificationCommand.IsRunning || ShowGenericNotificationCommand.IsRunning;

    public void Dispose()
    {
        SelectedCategory.Dispose();
        SelectedType.Dispose();
        SelectedProductType.Dispose();
        SelectedConcreteNotificationType.Dispose();
        IsDelayedNotification.Dispose();
        IsTurnOffEnabled.Dispose();
        IsDelayedConcreteNotification.Dispose();
        IsDelayedAvSetupNotification.Dispose();
        // The child is disposed last, after this view model's own reactive properties.
        AvSetupResultNotificationTriggerViewModel.Dispose();
    }

    /// <summary>
    /// isGeneric is the only value the caller supplies; everything else comes from the current
    /// selections. For example, ShowGenericNotificationCommand sends the same category, type and
    /// product as the custom command, but with IsGeneric set to true.
    /// </summary>
    public async Task Show(bool isGeneric)
    {
        if (IsDelayedNotification.Value)
        {
            await Task.Delay(TimeSpan.FromSeconds(5));
        }

        // Values are read after the optional delay, so changes made during the five seconds are
        // included.
        var notificationMessage = new ShowTestNotification
        {
            Category = SelectedCategory.Value.Type,
            Type = SelectedType.Value.Type,
            Product = SelectedProductType.Value.Type,
            IsTurnOffEnabled = IsTurnOffEnabled.Value,
            IsGeneric = isGeneric,
            UserNotifierBehavior = SelectedUserNotifierBehavior.Value.Type,
        };

        await _eventAggregator.PublishOnCurrentThreadAsync(notificationMessage);
    }

    public async Task ShowConcrete()
    {
        if (IsDelayedConcreteNotification.Value)
        {
            await Task.Delay(TimeSpan.FromSeconds(5));
        }

        // The mapper alone decides which message type is published, so different concrete types
        // can reach different handlers through the same aggregator.
        var notificationMessage = ConcreteNotificationTypeToMessageMapper.MapToMessage(SelectedConcreteNotificationType.Value.Type);

        await _eventAggregator.PublishOnCurrentThreadAsync(notificationMessage);
    }

    /// <summary>
    /// Uses the generic CreateModels helper; the result is the same as the explicit Enum.GetValues
    /// pattern used by the other list builders.
    /// </summary>
    private static IEnumerable<TestNotificationTypeModel> GetNotificationTypes()
    {
        return CreateModels<NotificationType, TestNotificationTypeModel>(
            value => new() { Type = value, Title = value.ToString() });
    }

    private static IEnumerable<TestNotificationCategoryModel> GetNotificationCategories()
    {
        return Enum.GetValues(typeof(NotificationCategoryType))
                            .OfType<NotificationCategoryType>()
                            .Select(value => new TestNotificationCategoryModel
                            {
                                Type = value,
                                Title = value.ToString()
                            });
    }

    private static IEnumerable<TestProductTypeModel> GetProductTypes()
    {
        return Enum.GetValues(typeof(ProductType))
                            .OfType<ProductType>()
                            .Select(value => new TestProductTypeModel
                            {
                                Type = value,
                                Title = value.ToString()
                            });
    }

    private static IEnumerable<TestConcreteNotificationTypeModel> GetConcreteNotificationTypes()
    {
        return Enum.GetValues(typeof(ConcreteNotificationType))
                            .OfType<ConcreteNotificationType>()
                            .Select(value => new TestConcreteNotificationTypeModel
                            {
                                Type = value,
                                Title = value.ToString()
                            });
    }

    private static IEnumerable<TestUserNotifierBehaviorModel> GetUserNotifierBehaviors()
    {
        return CreateModels<TestUserNotifierBehaviorType, TestUserNotifierBehaviorModel>(
            value => new() { Type = value, Title = value.ToString() });
    }

    /// <summary>
    /// TType has no enum constraint, so Enum.GetValues throws ArgumentException at runtime if a
    /// non-enum type is passed; the query is deferred, so createModel runs again on every
    /// enumeration.
    /// </summary>
    private static IEnumerable<TModel> CreateModels<TType, TModel>(Func<TType, TModel> createModel)
    {
        return Enum.GetValues(typeof(TType))
                            .OfType<TType>()
                            .Select(createModel);
    }
}

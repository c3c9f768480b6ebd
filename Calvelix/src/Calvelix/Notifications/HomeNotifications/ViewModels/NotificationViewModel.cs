/*
 * Backs one notification banner: its text and optional button caption come either from a message
 * the caller supplies or from a localized string chosen by notification type, and its button is
 * exposed as a command. The constructor wraps the caller's action so the banner can close itself
 * afterwards, builds the command and icon flag, then fills the text. A LanguageChanged message
 * repeats the text step, so localized banners follow the current language while a custom message
 * stays as given. Dispose releases the reactive icon flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Reactive.Bindings;
using Calvelix.Application.Resources;
using Calvelix.Domain.Settings.Events;
using Calvelix.Notifications.HomeNotifications.Types;


namespace Calvelix.Notifications.HomeNotifications.ViewModels;

public class NotificationViewModel : Screen, IDisposable, IHandle<LanguageChanged> {
   /// <summary>
   /// Text from the caller. When it is null or empty the text comes from the type-based lookup
   /// instead, so this field alone decides which path AssignFields takes on each call.
   /// </summary>
   private readonly string _notLocalizedMessage;

   private string _text      = null!;
   private string _buttonText = null!;

   private bool _areInvertedColors;

   public NotificationViewModel(NotificationType notificationType,
                                NotificationSeverity notificationSeverity,
                                Action? buttonAction,
                                string notLocalizedDisplayMessage,
                                bool areInvertedColors = false,
                                bool isIconVisible = false,
                                bool closeAfterAction = false) {
      NotificationType     = notificationType;
      NotificationSeverity = notificationSeverity;
      AreInvertedColors    = areInvertedColors;
      _notLocalizedMessage = notLocalizedDisplayMessage;

      // The command always runs the wrapper and never buttonAction directly, so a null action
      // still gives a working command that can close the banner when closeAfterAction is set.
      var action = SetActionWithClose(buttonAction, closeAfterAction);
      ButtonCommand = new RelayCommand(action);
      IsIconVisible = new ReactiveProperty<bool>(isIconVisible);

      // Runs last because it reads NotificationType and _notLocalizedMessage, which are assigned
      // above.
      AssignFields();
   }

   public IRelayCommand ButtonCommand { get; }

   public NotificationType NotificationType { get; }

   public NotificationSeverity NotificationSeverity { get; }

   public string Text {
      get => _text;
      // Set raises property-change notification, so a bound view refreshes when the text is
      // replaced, for example after a language switch.
      set => Set(ref _text, value);
   }

   public string ButtonText {
      get => _buttonText;
      set => Set(ref _buttonText, value);
   }

   public bool AreInvertedColors {
      get => _areInvertedColors;
      set => Set(ref _areInvertedColors, value);
   }

   public IReactiveProperty<bool> IsIconVisible { get; }

   public void Dispose() {
      IsIconVisible?.Dispose();
   }

   /// <summary>
   /// Re-derives both texts. A localized banner reads its strings from Texts again, while a custom
   /// message is just assigned again unchanged.
   /// </summary>
   public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken) {
      AssignFields();

      return Task.CompletedTask;
   }

   /// <summary>
   /// The returned closure captures both arguments. It runs the caller's action first, or skips it
   /// when null, and then, if closeAfterAction is true, TryCloseAsync asks the parent conductor to
   /// close this screen.
   /// </summary>
   private Action SetActionWithClose(Action? buttonAction, bool closeAfterAction) {
      return () => {
         buttonAction?.Invoke();
         if (closeAfterAction) {
            TryCloseAsync();
         }
      };
   }

   /// <summary>
   /// An empty string counts the same as null, which is why the factory's default of "" selects
   /// localized text.
   /// </summary>
   private bool ShouldLocalize() => string.IsNullOrEmpty(_notLocalizedMessage);

   private void AssignFields() {
      if (ShouldLocalize()) {
         SetFieldsByNotificationType();

         return;
      }

      SetNotificationFields(_notLocalizedMessage);
   }

   private void SetFieldsByNotificationType() {
      // SubscriptionExpired and TrialExpired share one header and a Subscribe button. Cases that
      // pass one argument set ButtonText to null, meaning no caption. A type with no case here
      // leaves Text and ButtonText as they were.
      switch (NotificationType) {
         case NotificationType.SubscriptionExpired:
            SetNotificationFields(Texts.NoSubscriptionOrExpired_Notification_HeaderText, Texts.Common_Subscribe);

            break;
         case NotificationType.TrialExpired:
            SetNotificationFields(Texts.NoSubscriptionOrExpired_Notification_HeaderText, Texts.Common_Subscribe);

            break;
         case NotificationType.KillSwitchOn:
            SetNotificationFields(Texts.NotificationsHeader_KillSwitchDisabledInternetConnection_Text);

            break;
         case NotificationType.KillSwitchDrop:
            SetNotificationFields(Texts.NotificationsHeader_KillSwitchDisabledInternetConnectionDueDrop_Text);

            break;
         case NotificationType.Offline:
            SetNotificationFields(Texts.NotificationsHeader_Offline_Text);

            break;
         case NotificationType.NoNet:
            SetNotificationFields(Texts.NotificationsHeader_NoNet_Text);

            break;
         case NotificationType.RestrictionModeOn:
            SetNotificationFields(Texts.NotificationsHeader_RestrictionModeActive_Text);

            break;
         case NotificationType.UpdateNeeded:
            SetNotificationFields(Texts.UpdateAvailable_Header_Text, Texts.NotificationsHeader_UpdateAvailable_ButtonText);

            break;
         case NotificationType.AutoConnectDisconnected:
            SetNotificationFields(Texts.AutoConnect_VpnVasDisconnectedBecauseYouAreOnTrustedNetwork);

            break;
         case NotificationType.AutoConnectConnected:
            SetNotificationFields(Texts.AutoConnect_YouWereConnectedBecauseAutoConnectOn);

            break;
         case NotificationType.ServerIncident:
            SetNotificationFields(Texts.ServerIncident_Notification_Text);

            break;
         case NotificationType.RotatingIpNotAvailable:
            SetNotificationFields(Texts.IpRotator_RotatingIPNotAvailable);

            break;
         case NotificationType.RotatingIpBackOn:
            SetNotificationFields(Texts.IpRotator_RotatingIPBackOn);

            break;
         case NotificationType.ExitLocationIsDown:
            SetNotificationFields(Texts.MultiHop_ExitLocationIsDownMessage, Texts.OkScreen_ButtonText_GotIt);

            break;
         case NotificationType.MultiHopConnectionIsRecovered:
            SetNotificationFields(Texts.MultiHop_ExitLocationIsBackOnMessage);

            break;
         case NotificationType.ChosenLocationIsUnavailable:
            SetNotificationFields(Texts.MultiHop_ChosenExitLocationIsUnavailableMessage, Texts.OkScreen_ButtonText_GotIt);

            break;

         case NotificationType.WebContentBlockerStoppedWorking:
            SetNotificationFields(Texts.NotificationsHeader_WebContentBlockerNotWorking_Text, Texts.Restart);

            break;
      }
   }

   private void SetNotificationFields(string text, string? buttonText = null) {
      Text       = text;
      ButtonText = buttonText!;
   }

   /// <summary>
   /// Matches the constructor's parameters, but buttonAction and the message also have defaults.
   /// The empty-string default makes the banner use localized text.
   /// </summary>
   public delegate NotificationViewModel Factory(NotificationType notificationType,
                                                 NotificationSeverity notificationSeverity,
                                                 Action? buttonAction = null,
                                                 string notLocalizedDisplayMessage = "",
                                                 bool areInvertedColors = false,
                                                 bool isIconVisible = false,
                                                 bool closeAfterAction = false);
}

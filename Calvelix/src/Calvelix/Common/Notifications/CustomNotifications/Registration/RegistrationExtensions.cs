using Autofac;
using Caliburn.Micro;
using Hardcodet.Wpf.TaskbarNotification;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Factories;
using Calvelix.Common.Notifications.CustomNotifications.Managers;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.Rules;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Application.AppWindowState;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Notifications.Notifiers.Rules;
using Calvelix.Common.Registration;
using Calvelix.Notifications.DesktopNotifications;
using Calvelix.Routing;
using Calvelix.TrayPopUp.ViewModels;
using Calvelix.TrayPopUp.Views;

namespace Calvelix.Common.Notifications.CustomNotifications.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterCustomNotifications(this ContainerBuilder builder)
    {
        // The tray icon shows the notifications; there is one, the tray pop-up's view, which the
        // shell view hosts and which finds its own (the one) view model. Whichever asks first makes it.
        // Its panels are activated with it when the pop-up opens and deactivated when it hides.
        builder.RegisterViewModel<TrayPopUpViewModel>().SingleInstance();
        builder.Register(c =>
        {
            var trayPopUp = c.Resolve<TrayPopUpViewModel>();
            if (trayPopUp.GetView() is not TaskbarIcon view)
            {
                view = new TrayPopUpView();
                ViewModelBinder.Bind(trayPopUp, view, null);
            }

            return view;
        }).As<TaskbarIcon>().SingleInstance();
        builder.RegisterType<TaskbarIconAdapter>().As<ITaskbarIcon>().SingleInstance();
        builder.RegisterType<NotificationViewFactory>().As<INotificationViewFactory>().SingleInstance();
        builder.RegisterType<CustomNotificationManager>().As<ICustomNotificationManager>().SingleInstance();
        builder.RegisterType<CustomNotificationNotifier>().As<ICustomNotificationNotifier>().SingleInstance();
        builder.RegisterType<NotificationSettingsProvider>().As<INotificationSettingsProvider>().SingleInstance();
        builder.RegisterType<NotificationCategoryStatusUpdater>().As<INotificationCategoryStatusUpdater>().SingleInstance();
        builder.RegisterType<NotificationDismissManager>().AsSelf().SingleInstance();
        builder.RegisterType<GenericCustomNotificationViewModel>().AsSelf();

        // Every rule may hold a notification back.
        builder.RegisterAssemblyTypes(typeof(RegistrationExtensions).Assembly)
            .AssignableTo<ICustomNotificationNotifierRule>()
            .As<ICustomNotificationNotifierRule>()
            .SingleInstance();

        // A notification or a dialog: a turned-off category gives a dialog; otherwise a window
        // without focus gives a notification, and else a product message whose tab is not open.
        builder.Register<IUserNotifierRule>(c => new NotificationStatusRule(
                new WindowStateUserMessageRule(
                    new RelevantTabUserMessageRule(null, c.Resolve<IGlobalRouter>()),
                    c.Resolve<IAppFocusStateObserver>()),
                c.Resolve<INotificationSettingsProvider>()))
            .SingleInstance();
        builder.RegisterType<UserNotifier>().As<IUserNotifier>().SingleInstance();

        return builder;
    }
}

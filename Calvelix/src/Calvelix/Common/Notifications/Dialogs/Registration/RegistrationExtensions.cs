using Autofac;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Managers.Decorators;
using Calvelix.Common.Notifications.Dialogs.Managers.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Dialogs;

namespace Calvelix.Common.Notifications.Dialogs.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterDialogComponents(this ContainerBuilder builder)
    {
        // The window manager is wrapped so that a dialog of a product that is not on screen waits
        // until that product is shown; the wrapper also answers which product is on screen and
        // which dialogs wait.
        builder.RegisterType<PendingDialogs>().AsSelf().SingleInstance();
        builder.RegisterDecorator<DialogWindowManagerPendingDialogsDecorator, IDialogWindowManager>();
        builder.Register(c => (IDialogWindowManagerProductUpdater)c.Resolve<IDialogWindowManager>()).As<IDialogWindowManagerProductUpdater>();
        builder.Register(c => (IPendingDialogsProvider)c.Resolve<IDialogWindowManager>()).As<IPendingDialogsProvider>();
        builder.RegisterType<CurrentProductManager>().AsSelf().SingleInstance();

        builder.RegisterType<DialogNotifier>().As<IDialogNotifier>().SingleInstance();
        builder.RegisterType<GenericDialogViewModel>().AsSelf();
        builder.RegisterType<LoaderDialogViewModel>().AsSelf();

        // The dialog managers' generic dialog, made through its Factory delegate.
        builder.RegisterType<Calvelix.Dialogs.DialogTemplate.GenericDialogViewModel>().AsSelf();
        builder.RegisterType<DialogManager>().As<IDialogManager>().SingleInstance();
        builder.RegisterType<LegacyDialogManager>().As<ILegacyDialogManager>().SingleInstance();
        builder.RegisterType<AntivirusDialogManager>().As<IAntivirusDialogManager>().SingleInstance();
        builder.RegisterType<LegacyAntivirusDialogManager>().As<ILegacyAntivirusDialogManager>().SingleInstance();

        return builder;
    }
}

/*
 * Builds a WPF view for a custom notification using Caliburn.Micro conventions. It finds the view
 * type for the model's runtime type, creates and initializes it, then binds the model.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using System.Windows;

namespace Calvelix.Common.Notifications.CustomNotifications.Factories
{
    public class NotificationViewFactory : INotificationViewFactory
    {
        public UIElement? CreateView(CustomNotificationViewModel model)
        {
            var viewType = ViewLocator.LocateTypeForModelType(model.GetType(), null, null);
            // With no matching view type, the caller gets null rather than an exception.
            if (viewType == null)
            {
                return null;
            }
            var view = (FrameworkElement) Activator.CreateInstance(viewType)!;
            ViewLocator.InitializeComponent(view);
            ViewModelBinder.Bind(model, view, null);
            return view;
        }
    }
}

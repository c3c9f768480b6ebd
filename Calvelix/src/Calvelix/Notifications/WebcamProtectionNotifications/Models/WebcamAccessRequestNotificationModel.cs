/*
 * Wraps the trusted-app model for the app that asked for webcam access. It exposes the app's path
 * and name to the notification and copies id, path, name and icon path into the TrustedApp
 * contract used when adding the app to the trusted list.
 */
using TelleRen.TrustedApps.Models;
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;

namespace Calvelix.Notifications.WebcamProtectionNotifications.Models
{
    public class WebcamAccessRequestNotificationModel
    {
        private readonly TrustedAppModel _app;
        
        public WebcamAccessRequestNotificationModel(TrustedAppModel app)
        {
            _app = app;
        }
        
        public string AppPath => _app.AppPath;
        
        public string AppName => _app.Name;
        
        public TrustedApp AsTrustedAppContract()
        {
            return new TrustedApp
            {
                Id = _app.Id,
                AppPath = _app.AppPath,
                Name = _app.Name,
                IconPath = _app.IconPath,
            };
        }
    }
}

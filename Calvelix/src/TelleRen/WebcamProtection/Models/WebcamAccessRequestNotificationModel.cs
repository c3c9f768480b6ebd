/*
 * Adapts a trusted-app model for webcam notifications. It exposes the app's path and name and can
 * convert the app into the service's TrustedApp contract.
 */
using TelleRen.TrustedApps.Models;
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;

namespace TelleRen.WebcamProtection.Models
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

        /// <summary>
        /// Builds a new contract on each call, copying Id, AppPath, Name and IconPath from the
        /// wrapped model.
        /// </summary>
        public TrustedApp AsTrustedAppContract()
        {
            return new TrustedApp
            {
                Id = _app.Id,
                AppPath = _app.AppPath,
                Name = _app.Name,
                IconPath = _app.IconPath
            };
        }
    }
}

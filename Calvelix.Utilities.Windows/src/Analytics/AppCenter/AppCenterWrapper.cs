/*
 * Passes IAppCenter calls straight to the static App Center SDK, so AppCenterManager depends only
 * on the interface. Start forwards the secret and services, and crash toggling awaits
 * Crashes.SetEnabledAsync.
 */
using AppCenterType = Microsoft.AppCenter.AppCenter;
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace Calvelix.Utilities.Windows.Analytics.AppCenter
{
    public class AppCenterWrapper : IAppCenter
    {
        public void Start(string appSecret, params Type[] services)
        {
            AppCenterType.Start(appSecret, services);
        }

        public async Task ConfigureCrashesReporting(bool isOn)
        {
            await Crashes.SetEnabledAsync(isOn);
        }
    }
}

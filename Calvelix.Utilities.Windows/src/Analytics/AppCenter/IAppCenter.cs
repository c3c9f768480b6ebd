/*
 * Abstraction over App Center startup and crash-reporting toggling, implemented by
 * AppCenterWrapper and used by AppCenterManager.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics.AppCenter
{
    public interface IAppCenter
    {
        void Start(string appSecret, params Type[] services);
        Task ConfigureCrashesReporting(bool isOn);
    }
}

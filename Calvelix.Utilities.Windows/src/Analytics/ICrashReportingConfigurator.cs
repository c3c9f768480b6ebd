/*
 * Contract for switching crash reporting on or off asynchronously; AppCenterManager implements it
 * through IAppCenter.
 */
using Calvelix.Utilities.Windows.Analytics.AppCenter;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics
{
    public interface ICrashReportingConfigurator
    {
        public Task ConfigureCrashesReporting(bool isOn);
    }
}

/*
 * Contract for starting App Center and switching crash reporting on or off asynchronously.
 */
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics.AppCenter
{
    public interface IAppCenterManager
    {
        void Start();

        Task ConfigureCrashesReporting(bool isOn);
    }
}

/*
 * Listener that receives the crash reporting setting as an on/off bool.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenCrashReportingChanged
    {
        void OnCrashReportingChanged(bool isOn);
    }
}

/*
 * Synchronous callback contract that delivers one boolean on/off state to implementers.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenCrashReportingChanged
    {
        void OnCrashReportingChanged(bool isOn);
    }
}

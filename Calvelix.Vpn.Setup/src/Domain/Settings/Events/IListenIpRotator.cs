/*
 * Callback contract that delivers a boolean on/off state through its one void method.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenIpRotator
    {
        void OnIpRotatingChanged(bool isOn);
    }
}

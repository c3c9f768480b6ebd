namespace Calvelix.Domain.Settings.Events
{
    /// <summary>
    /// Contract for ip rotating status change, useful for external observers.
    /// </summary>
    public interface IListenIpRotator
    {
        /// <summary>
        /// Ip rotating status changed listener
        /// </summary>
        /// <param name="isOn">isIpRotatingOn value.</param>
        void OnIpRotatingChanged(bool isOn);
    }
}

/*
 * Immutable message with the new on/off value of the transferred-data setting.
 */
namespace Calvelix.Domain.Settings.Events
{
    public class TransferredDataSettingChanged
    {
        public TransferredDataSettingChanged(bool isOn)
        {
            IsOn = isOn;
        }

        public bool IsOn { get; }
    }
}

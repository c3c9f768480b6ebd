// Stand-in for the Topshelf package (runtime types handed to the service code), which NuGet does
// not serve here.
namespace Topshelf.Runtime
{
    /// <summary>
    /// The host's settings, handed to the service factory.
    /// </summary>
    public class HostSettings
    {
        internal HostSettings(string serviceName, string displayName, string description)
        {
            ServiceName = serviceName;
            DisplayName = displayName;
            Description = description;
        }

        public string ServiceName { get; }

        public string DisplayName { get; }

        public string Description { get; }
    }
}

namespace Topshelf
{
    /// <summary>
    /// Handed to the power-event callback; the callers here use none of its members.
    /// </summary>
    public interface HostControl
    {
    }

    public interface PowerEventArguments
    {
        PowerEventCode EventCode { get; }
    }

    /// <summary>
    /// The Windows power broadcast codes (PBT_*).
    /// </summary>
    public enum PowerEventCode
    {
        QuerySuspend = 0x0000,
        QuerySuspendFailed = 0x0002,
        Suspend = 0x0004,
        ResumeCritical = 0x0006,
        ResumeSuspend = 0x0007,
        BatteryLow = 0x0009,
        PowerStatusChange = 0x000A,
        OemEvent = 0x000B,
        ResumeAutomatic = 0x0012,
        PowerSettingChange = 0x8013
    }
}

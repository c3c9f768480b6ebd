/*
 * Defines enums for antivirus exclusion kinds, scan kinds, scan outcomes, service connection
 * states and real-time snooze choices.
 */
namespace Calvelix.Domain.Antivirus
{
    public enum ExclusionType
    {
        File,
        Folder
    }

    public enum ScanType
    {
        /// <summary>
        /// None is the first member, so it is the default value 0 for an unset ScanType. ScanStatus
        /// and RealtimeSnoozeOptions follow the same layout.
        /// </summary>
        None,
        Quick,

        Full,

        SelectedFiles,

        RealtimeProtection
    }

    public enum ScanStatus
    {
        None,
        InProgress,

        CompletedWithThreats,
        CompletedWithoutThreats,

        Incomplete,
        IncompleteWithoutThreats
    }

    public enum AntivirusServiceConnectionState
    {
        Connecting,
        Connected,
        Reconnecting,
        Disconnected
    }

    public enum RealtimeSnoozeOptions
    {
        None,
        TenMinutes,
        OneHour,
        TwelveHours,
        UntilRestart,
        Manual
    }
}

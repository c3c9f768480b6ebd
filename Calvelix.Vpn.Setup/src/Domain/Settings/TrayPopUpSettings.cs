/*
 * Stores nine independent on/off flags, each exposed as a public property that reads and writes
 * its own private backing field. No flag depends on another, and nothing checks, combines or
 * reports a change in any value.
 */
namespace Calvelix.Domain.Settings
{
    public class TrayPopUpSettings
    {
        /// <summary>
        /// These fields are never initialised, so each defaults to false, and a new instance starts
        /// with every flag off until a setter assigns it.
        /// </summary>
        private bool _isRecentsVisible;
        private bool _isKillSwitchVisible;
        private bool _isAutoConnectVisible;
        private bool _isCleanWebVisible;
        private bool _isStartWithWindowsVisible;
        private bool _isStatusNotificationsVisible;
        private bool _isRealtimeProtectionVisible;
        private bool _isQuickScanVisible;
        private bool _isFullScanVisible;

        /// <summary>
        /// Each accessor passes straight through to its field with no validation, locking or change
        /// event, so setting one property leaves the other eight untouched.
        /// </summary>
        public bool IsRecentsVisible { get => _isRecentsVisible; set => _isRecentsVisible = value; }
        public bool IsKillSwitchVisible { get => _isKillSwitchVisible; set => _isKillSwitchVisible = value; }
        public bool IsAutoConnectVisible { get => _isAutoConnectVisible; set => _isAutoConnectVisible = value; }
        public bool IsCleanWebVisible { get => _isCleanWebVisible; set => _isCleanWebVisible = value; }
        public bool IsStartWithWindowsVisible { get => _isStartWithWindowsVisible; set => _isStartWithWindowsVisible = value; }
        public bool IsStatusNotificationsVisible { get => _isStatusNotificationsVisible; set => _isStatusNotificationsVisible = value; }
        public bool IsRealtimeProtectionVisible { get => _isRealtimeProtectionVisible; set => _isRealtimeProtectionVisible = value; }
        public bool IsQuickScanVisible { get => _isQuickScanVisible; set => _isQuickScanVisible = value; }
        public bool IsFullScanVisible { get => _isFullScanVisible; set => _isFullScanVisible = value; }
    }
}

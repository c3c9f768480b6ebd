/*
 * Holds eight independent visibility flags, each a plain boolean property that reads and writes
 * its own backing field with no checks, events or side effects.
 */
namespace Calvelix.Domain.Settings
{
    public class TrayPopUpSettings
    {
        /// <summary>
        /// Backing fields are never initialised here, so they start false and a new instance
        /// reports every flag as not visible until a setter runs.
        /// </summary>
        private bool _isKillSwitchVisible;
        private bool _isAutoConnectVisible;
        private bool _isCleanWebVisible;
        private bool _isStartWithWindowsVisible;
        private bool _isStatusNotificationsVisible;
        private bool _isRealtimeProtectionVisible;
        private bool _isQuickScanVisible;
        private bool _isFullScanVisible;

        /// <summary>
        /// Setting one flag never changes another, so callers must set each flag they want shown on
        /// its own.
        /// </summary>
        public bool IsKillSwitchVisible
        {
            get { return _isKillSwitchVisible; }
            set { _isKillSwitchVisible = value; }
        }
        public bool IsAutoConnectVisible
        {
            get { return _isAutoConnectVisible; }
            set { _isAutoConnectVisible = value; }
        }
        public bool IsCleanWebVisible
        {
            get { return _isCleanWebVisible; }
            set { _isCleanWebVisible = value; }
        }
        public bool IsStartWithWindowsVisible
        {
            get { return _isStartWithWindowsVisible; }
            set { _isStartWithWindowsVisible = value; }
        }
        public bool IsStatusNotificationsVisible
        {
            get { return _isStatusNotificationsVisible; }
            set { _isStatusNotificationsVisible = value; }
        }
        public bool IsRealtimeProtectionVisible
        {
            get { return _isRealtimeProtectionVisible; }
            set { _isRealtimeProtectionVisible = value; }
        }
        public bool IsQuickScanVisible
        {
            get { return _isQuickScanVisible; }
            set { _isQuickScanVisible = value; }
        }
        /// <summary>
        /// Last of the eight flags, with the same direct get and set as the others.
        /// </summary>
        public bool IsFullScanVisible
        {
            get { return _isFullScanVisible; }
            set { _isFullScanVisible = value; }
        }
    }
}

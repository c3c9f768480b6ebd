/*
 * Holds six visibility flags for tray pop-up items, all false until set.
 */
namespace Calvelix.Domain.Settings
{
    public class TrayPopUpSettings
    {
        public bool IsKillSwitchVisible { get; set; }
        public bool IsAutoConnectVisible { get; set; }
        public bool IsCleanWebVisible { get; set; }
        public bool IsStartWithWindowsVisible { get; set; }
        public bool IsQuickScanVisible { get; set; }
        public bool IsFullScanVisible { get; set; }
    }
}

/*
 * Decides whether the shell menu appears and builds it for one set of selected paths. Showing the
 * menu depends only on antivirus availability. The single scan item carries a localized label and
 * the app icon, and is enabled only when the service reports it can scan. Clicking it launches the
 * app if needed, shows a tray notification, then sends a scan request for the paths captured at
 * construction. Any failure while building the menu gives an empty strip instead of an exception.
 */
using TelleRen.WinShell.Repositories;
using System.Windows.Forms;
using NLog;
using TelleRen.WinShell.Helpers;
using TelleRen.WinShell.Resources.Translations;
using System;

namespace TelleRen.WinShell.Services
{
    public class ContextMenuService : IContextMenuService
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly ISettingsRepository _settings;
        private readonly IAntivirusClient _antivirusClient;
        private readonly INotifier _notifier;
        private readonly IAppLauncher _appLauncher;
        private readonly string[] _selectedPaths;

        public ContextMenuService(ISettingsRepository settings,
                                  IAntivirusClient antivirusClient,
                                  INotifier notifier,
                                  IAppLauncher appLauncher,
                                  string[] selectedPaths)
        {
            _selectedPaths = selectedPaths;
            _settings = settings;
            _antivirusClient = antivirusClient;
            _notifier = notifier;
            _appLauncher = appLauncher;
        }

        public bool CanShowCalvelixMenu()
        {
            return _antivirusClient.IsAntivirusAvailable();
        }

        public ContextMenuStrip CreateCalvelixMenuStrip()
        {
            try
            {
                _logger.Warn("Creating Context Menu");
                return new ContextMenuStrip
                {
                    Items =
                    {
                        CreateScanMenuItem()
                    }
                };
            }
            catch
            {
                // On any failure, such as Connect throwing inside CanScan, an empty strip is
                // returned, so the menu has no items.
                return new ContextMenuStrip();
            }
        }

        private ToolStripMenuItem CreateScanMenuItem()
        {
            // Opens its own connection, separate from the availability check made in
            // CanShowCalvelixMenu.
            var canScan = _antivirusClient.CanScan();
            var scanItem = new ToolStripMenuItem
            {
                Text = Texts.ResourceManager.GetString(nameof(Texts.ContextMenu_Scan), _settings.GetCulture()),
                Image = IconHelper.GetApplicationIcon(),
                Enabled = canScan
            };
            scanItem.Click += OnScanClicked;

            return scanItem;
        }

        [STAThread]
        private void OnScanClicked(object sender, EventArgs e)
        {
            // The app is launched and the notification shown before the scan request. If StartScan
            // cannot connect it returns without sending, after the notification has already
            // appeared.
            _appLauncher.TryLaunchAppIfNotRunning();
            _notifier.NotifyScanStarting();
            _antivirusClient.StartScan(_selectedPaths);
        }
    }
}

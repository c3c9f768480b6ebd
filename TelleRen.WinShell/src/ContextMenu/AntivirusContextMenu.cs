/*
 * Registers a COM-visible SharpShell context menu for directories and all files, and hands both of
 * its callbacks to a service resolved through AppBootstrapper. The static constructor runs once
 * for the type, before any instance is created, and sets up logging and the assembly resolver so
 * that later loads of the listed dependencies can succeed. Each instance then creates and
 * initializes its own bootstrapper. Both callbacks catch and log exceptions, turning a failure
 * into a hidden menu or a null menu instead of letting it propagate into the host.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using NLog;
using TelleRen.WinShell.Configuration;
using TelleRen.WinShell.Helpers;
using Calvelix.Utilities.Environments;

namespace TelleRen.WinShell.ContextMenu
{
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.AllFiles, "*")]
    public class AntivirusContextMenu : SharpContextMenu
    {
        private readonly AppBootstrapper _appBootstrapper;
        private static readonly ILogger _logger;
        private static readonly EnvironmentNameProvider _environmentNameProvider;

        static AntivirusContextMenu()
        {
            _logger = LogManager.GetCurrentClassLogger();
            _environmentNameProvider = new EnvironmentNameProvider();
            // Logging is configured first, so messages from the resolver and from instances go to
            // the configured targets.
            LoggingConfig.ConfigureLogging(_environmentNameProvider);
            AssemblyHelper.Initialize();
        }

        public AntivirusContextMenu()
        {
            _logger.Info("Creating antivirus context menu");
            _appBootstrapper = new AppBootstrapper();
            _appBootstrapper.Initialize();
        }
        
        protected override bool CanShowMenu()
        {
            _logger.Info("CanShowMenu was called.");
            try
            {
                // The menu stays hidden when the antivirus is unavailable, and also when resolving
                // or connecting throws.
                return _appBootstrapper
                    .ResolveContextMenuService(base.SelectedItemPaths.ToArray(), _environmentNameProvider)
                    .CanShowCalvelixMenu();
            }
            catch (Exception e)
            {
                _logger.Error(e, "CanShowMenu call failed.");
                return false;
            }
        }

        protected override ContextMenuStrip CreateMenu()
        {
            _logger.Info("CreateMenu was called.");
            try
            {
                // Resolves a second, independent service for the same selected paths; the scan
                // item's enabled state comes from a new connection made inside it.
                return _appBootstrapper
                    .ResolveContextMenuService(SelectedItemPaths.ToArray(), _environmentNameProvider)
                    .CreateCalvelixMenuStrip();
            }
            catch (Exception e)
            {
                _logger.Error(e, "CreateMenu call failed.");
                return null;
            }
        }
    }
}

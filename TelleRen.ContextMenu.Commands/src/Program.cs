/*
 * Entry point run with the selected file and directory paths as arguments: configures logging
 * first, then hands all paths to the scan command handler.
 */
using TelleRen.ContextMenu.Commands.CommandHandler;
using TelleRen.ContextMenu.Commands.Notifications;
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace TelleRen.ContextMenu.Commands;

class Program
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public static async Task Main(string[] args)
    {
        StartUp();

        try
        {
            // With no paths, the run only logs an error and no notification is shown.
            if (args.Length == 0)
            {
                _logger.Error("No file or directory paths provided as arguments.");
                return;
            }
            _logger.Info($"{args.Length} files selected to scan.");
            var handler = ScanCommandHandlerFactory.CreateScanCommandHandlerAsync();
            await handler.HandleCommand(args);
        }
        catch (Exception ex)
        {
            // Catches failures from building the handler, since HandleCommand handles its own
            // errors.
            _logger.Error(ex, "Failed to run context menu command.");
        }
    }

    private static void StartUp()
    {
        AppHelper.ConfigureLogging();
    }
}

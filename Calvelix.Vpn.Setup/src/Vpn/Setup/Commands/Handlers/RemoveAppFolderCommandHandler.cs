/*
 * Deletes a fixed installation folder under Program Files (x86) if it exists, and logs which case
 * applied. Any exception from the existence check or the delete is logged locally and to the
 * analytics logger, then swallowed, so the returned task always completes successfully.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class RemoveAppFolderCommandHandler(
    IAnalyticsLogger analyticsLogger,
    IFileSystemService fileSystemService)
    : IRequestHandler<RemoveAppFolderCommand>
{
    private const string FolderPath = "C:\\Program Files (x86)\\Calvelix";

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public Task Handle(RemoveAppFolderCommand request, CancellationToken cancellationToken)
    {
        try
        {
            if (fileSystemService.DirectoryExists(FolderPath))
            {
                _logger.Info($"Removing directory: {FolderPath}");
                fileSystemService.DeleteDirectory(FolderPath);
                _logger.Info("Directory removed successfully.");
            }
            else
            {
                _logger.Info($"Directory does not exist: {FolderPath}");
            }

            return Task.CompletedTask;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "An unexpected error occurred while trying to remove the directory.");
            analyticsLogger.Error(ex);
            // Returning a completed task instead of rethrowing hides the failure from the sender;
            // only the two logs record it.
            return Task.CompletedTask;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentResults;

namespace Calvelix.Utilities.Device;

/// <summary>
/// Both methods call DriveInfo.GetDrives inside Result.Try, so a failure to list drives becomes a
/// failed outer Result.
/// </summary>
public class DriveProvider : IDriveProvider
{
    /// <summary>
    /// A drive whose type cannot be read (for example one removed meanwhile) fails alone.
    /// </summary>
    public Result<IEnumerable<Result<DriveDetails>>> GetRemovable()
    {
        // ToList forces the query inside Result.Try, so enumeration errors are caught here and not
        // later in the caller.
        return Result.Try(() => (IEnumerable<Result<DriveDetails>>)DriveInfo.GetDrives()
            .Select(drive => Result.Try(() => new DriveDetails(drive.Name, drive.DriveType)))
            .Where(drive => drive.IsFailed || drive.Value.Type == DriveType.Removable)
            .ToList());
    }

    public Result<IEnumerable<DriveDetails>> GetAll()
    {
        // Unlike GetRemovable, one drive whose type cannot be read fails the whole call.
        return Result.Try(() => (IEnumerable<DriveDetails>)DriveInfo.GetDrives()
            .Select(drive => new DriveDetails(drive.Name, drive.DriveType))
            .ToList());
    }
}

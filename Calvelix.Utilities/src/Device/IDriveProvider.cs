/*
 * Declares drive listing; removable drives carry a Result per drive inside the overall Result.
 */
using System.Collections.Generic;
using FluentResults;

namespace Calvelix.Utilities.Device;

public interface IDriveProvider
{
    Result<IEnumerable<Result<DriveDetails>>> GetRemovable();

    Result<IEnumerable<DriveDetails>> GetAll();
}

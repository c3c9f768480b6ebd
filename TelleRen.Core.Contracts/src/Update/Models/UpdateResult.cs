/*
 * The possible outcomes of an update.
 */
namespace TelleRen.Core.Contracts.Update.Models;

public enum UpdateResult
{
    NothingToUpdate,
    Success,
    Error
}

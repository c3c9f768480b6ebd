/*
 * Sub-status sent by the three WscMethods sub-status updates; member order sets the values passed
 * natively.
 */
namespace Calvelix.AntivirusLibrary.WindowsSecurity.Models
{
    public enum SecuritySubStatus
    {
        NotSet,
        NoAction,
        ActionRecommended,
        ActionNeeded
    }
}

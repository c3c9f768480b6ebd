/*
 * Reports whether a product has pending dialogs.
 */
using Calvelix.Common.Models;

namespace Calvelix.Common.Notifications.Dialogs.Managers;

public interface IPendingDialogsProvider
{
    Task<bool> HasPendingDialogs(ProductType productType);
}

/*
 * Declares a listener callback that receives the changed ExternalUserDataInfo.
 */
namespace Calvelix.Domain.ExternalUserData
{
    public interface IListenExternalUserDataChange
    {
        void OnExternalUserDataChanged(ExternalUserDataInfo info);
    }
}

/*
 * Lists three invitation states; Uninvited has value zero, so it is the enum default.
 */
namespace Calvelix.Persistence.Contracts.UserData
{
    public enum InvitationStatus
    {
        Uninvited,
        Accepted,
        Rejected
    }
}

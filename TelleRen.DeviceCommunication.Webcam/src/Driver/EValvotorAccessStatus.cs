/*
 * Request states numbered 0 (AccessNew) to 5 (AccessBlocked); reordering them changes their
 * numeric values.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public enum EValvotorAccessStatus : uint
    {
        AccessNew,
        AccessAcknowledged,
        AccessWaiting,
        AccessWaitingUnknown,
        AccessAllowed,
        AccessBlocked,
    }
}

/*
 * Holds one access request for a device; the request id joins the access and device ids, so 7 and
 * 3 give "7_3", and only Status can change.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver.Models;

public class WebcamRequest(
    ulong accessId,
    ulong deviceId,
    string? hardwareId,
    int processId,
    EValvotorAccessStatus status)
{
    public string? HardwareId { get; } = hardwareId;
    public string RequestId { get; } = $"{accessId}_{deviceId}";
    public ulong AccessId { get; } = accessId;
    public ulong DeviceId { get; } = deviceId;
    public int ProcessId { get; } = processId;
    public EValvotorAccessStatus Status { get; set; } = status;
}

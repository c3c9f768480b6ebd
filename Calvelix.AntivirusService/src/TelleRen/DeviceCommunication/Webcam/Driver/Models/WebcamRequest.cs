/*
 * Holds one webcam access request as exchanged with the driver buffer: its request id, device id,
 * process id and access status.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver.Models
{
    public class WebcamRequest
    {
        private readonly ulong _deviceId;

        private readonly ulong _requestId;
        private readonly int _processId;
        /// <summary>
        /// Status is the only mutable field, so it can be changed after reading and before the
        /// writer copies it back into a buffer.
        /// </summary>
        private EValvotorAccessStatus _status;

        public WebcamRequest(ulong requestId, ulong deviceId, int processId, EValvotorAccessStatus status)
        {
            _requestId = requestId;
            _deviceId = deviceId;
            _processId = processId;
            Status = status;
        }

        public ulong RequestId => _requestId;

        public ulong DeviceId => _deviceId;

        public int ProcessId => _processId;

        public EValvotorAccessStatus Status
        {
            get => _status;
            set => _status = value;
        }
    }
}

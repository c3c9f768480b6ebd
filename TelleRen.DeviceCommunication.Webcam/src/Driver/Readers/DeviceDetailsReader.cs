/*
 * Reads a device's hardware id from the driver in two IOCTL round trips. The first call passes a
 * zero buffer size and gets back only the result header, whose ResultLength says how many bytes to
 * ask for; the second call fetches the header plus that many bytes. The bytes after the header are
 * decoded as UTF-16 and handed to HardwareIdParser. Each round trip allocates its own result
 * buffer, which the caller disposes.
 */
using System.Text;
using TelleRen.DeviceCommunication.Webcam.Handles;
using Calvelix.Utilities.Antivirus;

namespace TelleRen.DeviceCommunication.Webcam.Driver.Readers;

public class DeviceDetailsReader
{
    public static string? ReadHardwareId(IFileHandle fileHandle, ulong deviceHeaderDeviceId)
    {
        var hardwareIdHeader = GetHardwareIdHeader(fileHandle, deviceHeaderDeviceId);

        // A length of 0 or 1 counts as no hardware id, so null is returned without making the
        // second call.
        if (hardwareIdHeader.ResultLength <= 1)
        {
            return null;
        }

        using var hwidOutputPointer = WriteHardwareId(fileHandle, deviceHeaderDeviceId, hardwareIdHeader.ResultLength);

        return HardwareIdParser.Parse(ReadHardwareId(hwidOutputPointer));
    }

    private static string ReadHardwareId(StructurePointer outputPointer)
    {
        // OffsetBy skips the result header so only the payload bytes are decoded.
        var hwidBytes = outputPointer.OffsetBy<ValvotorGetHwidResultHeader>().GetBytes();

        var hwidChars = new char[Encoding.Unicode.GetCharCount(hwidBytes, 0, hwidBytes.Length)];
        Encoding.Unicode.GetChars(hwidBytes, 0, hwidBytes.Length, hwidChars, 0);

        return new string(hwidChars);
    }

    private static ValvotorGetHwidResultHeader GetHardwareIdHeader(IFileHandle fileHandle, ulong deviceHeaderDeviceId)
    {
        using var hwidHeaderOutputPointer = WriteHardwareId(fileHandle, deviceHeaderDeviceId, 0);
        return hwidHeaderOutputPointer.GetValue<ValvotorGetHwidResultHeader>();
    }

    private static StructurePointer WriteHardwareId(IFileHandle fileHandle, ulong deviceHeaderDeviceId,
        uint resultLength)
    {
        var hwidParams = new ValvotorGetHwidParams
        {
            DeviceId = deviceHeaderDeviceId,
            BufferSize = resultLength
        };
        var hwidParamsPointer = StructurePointer.OfValue(hwidParams);
        // The result buffer is the header size plus BufferSize, so the first call with BufferSize
        // 0 leaves room for the header alone, while BufferSize 40 adds 40 payload bytes.
        var hwidResultPointer =
            StructurePointer.OfSize(StructurePointer.OfSize<ValvotorGetHwidResultHeader>().Size + (int)hwidParams.BufferSize);

        ReadHardwareId(fileHandle, hwidParamsPointer, hwidResultPointer);
        return hwidResultPointer;
    }

    private static void ReadHardwareId(IFileHandle fileHandle,
        StructurePointer inputPointer,
        StructurePointer outputPointer)
    {
        // The params go in as input and the driver fills the result buffer in place.
        WebcamDriverNativeMethods.DeviceIoControl(fileHandle.EnsureOpenedHandle(),
            EIOControlCode.IoctlValvotorGetHwid,
            inputPointer.Pointer, inputPointer.SizeUInt,
            outputPointer.Pointer, outputPointer.SizeUInt, IntPtr.Zero, IntPtr.Zero);
    }
}

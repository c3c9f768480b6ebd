/*
 * Passes strings between windows with WM_COPYDATA. SendCopyDataMessage tags the COPYDATASTRUCT
 * with CalvelixMessageType and sends it synchronously to the target window. ParseCopyDataMessage
 * accepts only WM_COPYDATA messages that carry that same tag and returns their string, so both
 * sides must agree on the constant.
 */
using System.Runtime.InteropServices;
using System.Text;
using Calvelix.Utilities.Windows.WindowsMessaging.Constants;
using Calvelix.Utilities.Windows.WindowsMessaging.NativeMethods;

namespace Calvelix.Utilities.Windows.WindowsMessaging.Clients;

public class WindowsMessageClient : IWindowsMessageClient
{
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private const int SuccessCode = 0;
    private const int CalvelixMessageType = 1399349618;

    public Result<string> ParseCopyDataMessage(int messageType, IntPtr pointerToMessage)
    {
        if (messageType != WindowsMessagingConstants.MessageTypes.WM_COPYDATA)
        {
            return Result.Fail("Not valid message type");
        }

        try
        {
            // Any exception while marshalling the structure from the pointer is logged and
            // reported as a failed result.
            var dataCopyStruct = Marshal.PtrToStructure<WindowsMessagingNativeMethods.COPYDATASTRUCT>(pointerToMessage);
            if (dataCopyStruct.dwData != CalvelixMessageType)
            {
                return Result.Fail("Not a calvelix message");
            }

            return dataCopyStruct.lpData;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to parse process message");
            return Result.Fail("Message parse failed");
        }
    }
    
    public Result SendCopyDataMessage(IntPtr handle, string message)
    {
        // For example, "Hi" encodes to 4 bytes, which gives cbData 6.
        var stringData = Encoding.Unicode.GetBytes(message);

        // With format of UTF-16, each character is encoded in two bytes plus ending null terminator is required.
        var dataCopyStruct = new WindowsMessagingNativeMethods.COPYDATASTRUCT
        {
            dwData = CalvelixMessageType, 
            lpData = message, 
            cbData = stringData.Length + 2
        };

        var status = WindowsMessagingNativeMethods.SendMessage(handle, 
            WindowsMessagingConstants.MessageTypes.WM_COPYDATA, 
            IntPtr.Zero, 
            ref dataCopyStruct);

        var win32ErrorCode = Marshal.GetLastWin32Error();

        // Success needs both a zero return from SendMessage and a zero last Win32 error, and the
        // failure text includes both numbers.
        return status != SuccessCode || win32ErrorCode != SuccessCode
            ? Result.Fail($"Send message result: {status}, last Win32 code {win32ErrorCode}")
            : Result.Ok();
    }
}

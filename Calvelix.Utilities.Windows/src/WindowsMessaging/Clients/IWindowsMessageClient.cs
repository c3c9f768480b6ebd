/*
 * Contract for exchanging strings through WM_COPYDATA messages. It parses a received message
 * pointer according to its message type and sends a string to a handle. Failures come back as
 * results.
 */
using Calvelix.Utilities.Windows.WindowsMessaging.Constants;
using FluentResults;

namespace Calvelix.Utilities.Windows.WindowsMessaging.Clients
{
    public interface IWindowsMessageClient
    {
        Result<string> ParseCopyDataMessage(int messageType, nint pointerToMessage);

		Result SendCopyDataMessage(nint processHandle, string message);
	}
}

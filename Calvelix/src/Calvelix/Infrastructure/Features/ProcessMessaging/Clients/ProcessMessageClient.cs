/*
 * Passes typed messages between two running instances of the same executable using window
 * copy-data messages. The sender wraps a message in an envelope holding its assembly-qualified
 * type name, short name and JSON content, serializes the envelope and sends it to the other
 * process's main window. The receiver registers a window hook that reads the copy-data string and
 * resolves the type. It checks that the type is a concrete IProcessMessage, deserializes the
 * content into it and hands it to the subscriber's callback. Both sides share the static
 * case-insensitive JSON options.
 */
using System;
using System.Text.Json;
using FluentResults;
using Calvelix.Infrastructure.Features.ProcessMessaging.Messages;
using Calvelix.Utilities;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.WindowsMessaging.Clients;
using Calvelix.Utilities.Windows.WindowsMessaging.Wrappers;

namespace Calvelix.Infrastructure.Features.ProcessMessaging.Clients;

public class ProcessMessageClient : IProcessMessageClient
{
    /// <summary>
    /// Upper bound, in characters, on the whole serialized envelope, including the escaped nested
    /// content.
    /// </summary>
    private const int MaxMessageLength = 500;
    private static readonly JsonSerializerOptions _jsonOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly IWindowsMessageClient _windowsMessageClient;
    private readonly IProcessHelper _processHelper;
    private readonly IWindowMessageHookRegistry _windowMessageHookRegistry;
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public ProcessMessageClient(
        IWindowsMessageClient windowsMessageClient,
        IProcessHelper processHelper,
        IWindowMessageHookRegistry windowMessageHookRegistry)
    {
        _windowsMessageClient = windowsMessageClient;
        _processHelper = processHelper;
        _windowMessageHookRegistry = windowMessageHookRegistry;
    }

    public Result SendMessageToOtherAppInstance(IProcessMessage message)
    {
        var currentProcess = _processHelper.GetCurrentProcess();
        // Processes are matched by name and the current one is excluded by id; if several others
        // exist, the first one returned is used.
        var otherInstance = _processHelper.GetProcessesByName(currentProcess.ProcessName)
            .FirstOrDefault(p => p.Id != currentProcess.Id);

        if (otherInstance == null)
        {
            _logger.Warn("No existing process found to send message to");
            return Result.Fail("No existing process");
        }

        return SendMessage(otherInstance, message);
    }

    public Result Subscribe(nint processHandle, Func<IProcessMessage, Task> messageHandler)
    {
        try
        {
            // An exception thrown while registering the hook becomes a failed result instead of
            // propagating to the caller.
            _windowMessageHookRegistry.AddHook(processHandle, (IntPtr handle, int messageType, IntPtr customParam, IntPtr pointerToMessage, ref bool isHandled) =>
            {
                var result = ParseMessage(messageType, pointerToMessage)
                    .OnSuccess(message => messageHandler(message).Forget());
                isHandled = result.IsSuccess;
                return IntPtr.Zero;
            });
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to subscribe to process messages");
            return Result.Fail(new ExceptionalError(e));
        }

        return Result.Ok();
    }

    private Result<IProcessMessage> ParseMessage(int messageType, IntPtr pointerToMessage)
    {
        var messageString = _windowsMessageClient.ParseCopyDataMessage(messageType, pointerToMessage);
        return messageString.Bind(m =>
        {
            try
            {
                // A null envelope makes the property access throw, and the catch below turns that
                // into a failed result.
                var message = JsonSerializer.Deserialize<WindowsMessage>(m, _jsonOptions)!;
                var contentType = Type.GetType(message.AssemblyQualifiedName);
                if (contentType == null)
                {
                    return Result.Fail("Could not get message type");
                }

                // This check runs before deserializing, so only concrete IProcessMessage types are
                // instantiated from the received type name.
                if (!typeof(IProcessMessage).IsAssignableFrom(contentType) || contentType.IsAbstract || contentType.IsInterface)
                {
                    return Result.Fail("Unexpected message type");
                }

                // The pattern also rejects content that deserializes to null.
                if (JsonSerializer.Deserialize(message.Content, contentType) is not IProcessMessage typedMessage)
                {
                    return Result.Fail("Unexpected message type");
                }

                return Result.Ok(typedMessage);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to parse process message");
                return Result.Fail("Failed to parse message: " + e.Message);
            }
        });
    }

    private Result SendMessage(IProcess process, IProcessMessage message)
    {
        var messageMetadata = GetMessageMetadata(message);
        var messageString = JsonSerializer.Serialize(messageMetadata, _jsonOptions);
        // A string of exactly 500 characters is still sent, while 501 characters fails without
        // contacting the other process.
        if (messageString.Length > MaxMessageLength)
        {
            return Result.Fail("Message is too long");
        }

        return _windowsMessageClient.SendCopyDataMessage(process.MainWindowHandle, messageString);
    }

    private static WindowsMessage GetMessageMetadata(IProcessMessage message)
    {
        var type = message.GetType();
        return new()
        {
            AssemblyQualifiedName = type.AssemblyQualifiedName!,
            MessageName = type.Name,
            Content = JsonSerializer.Serialize(message, type, _jsonOptions)
        };
    }
}

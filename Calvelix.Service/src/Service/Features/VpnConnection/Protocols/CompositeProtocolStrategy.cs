/*
 * Tries an ordered chain of VPN protocol strategies and presents them to callers as one strategy,
 * moving to the next protocol whenever the current one fails to initialize or connect. A
 * linked-list cursor marks the active protocol. On failure the protocol is disconnected or
 * disposed, the cursor advances, and initialization runs again on the next protocol. Errors a
 * protocol reports later through its error callback go through the same fallback before the
 * caller's own callback sees them. Each attempt and each failure is published on the event
 * aggregator. Cancellation, either through the connection token or the cancelled error code, stops
 * the fallback.
 */
using FluentResults;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Errors;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Models.Mappers;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Extensions;

using VpnExceptionCallbacks = Calvelix.Service.Features.VpnConnection.Callbacks.ProtocolCallback<Calvelix.Service.Features.VpnConnection.Models.VpnProtocolErrorOccured>;

namespace Calvelix.Service.Features.VpnConnection.Protocols;

public class CompositeProtocolStrategy : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnConnectionContext _context;
    /// <summary>
    /// Keeps the array order, so the first element is tried first.
    /// </summary>
    private readonly LinkedList<IVpnProtocolStrategy> _protocols;
    private readonly IEventAggregator _eventAggregator;
    private readonly Location _location;
    /// <summary>
    /// Cursor into _protocols; null means every protocol has been tried, and it never moves back.
    /// </summary>
    private LinkedListNode<IVpnProtocolStrategy>? _currentProtocol;
    /// <summary>
    /// Holds "code message" from the latest failure, which is sent as the retry reason of the next
    /// attempt; it is null before any failure.
    /// </summary>
    private string? _lastErrorMessage = null;
    /// <summary>
    /// The caller's callbacks; each protocol gets a copy whose error callback is wrapped so errors
    /// pass through the fallback first.
    /// </summary>
    private ProtocolCallbacks _callbacks = ProtocolCallbacks.Empty;

    public CompositeProtocolStrategy(
        IEventAggregator eventAggregator,
        IVpnConnectionContext context,
        IVpnProtocolStrategy[] protocolsCollection,
        Location location)
    {
        _eventAggregator = eventAggregator;
        _context = context;
        _protocols = new LinkedList<IVpnProtocolStrategy>(protocolsCollection);
        _location = location;
        _currentProtocol = _protocols.First;
    }

    private Guid ConnectionId => _context.ConnectionId;

    /// <summary>
    /// Once the cursor has run past the end, this reports the last protocol in the list, which is
    /// the last one tried.
    /// </summary>
    public VpnProtocol Protocol => GetCurrentProtocol()?.Protocol ?? _protocols.Last!.Value.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        _callbacks = callbacks;

        // Only the current protocol is given the callbacks here; later protocols get them in
        // InitializeProtocol when the cursor reaches them.
        if (GetCurrentProtocol() is var currentProtocol and not null)
        {
            AddProtocolCallbacks(currentProtocol, _callbacks);
        }
    }

    public async Task Initialize()
    {
        var result = await InitializeUntilFirstSuccess();

        EnsureResultIsSuccess(result, "Failed to initialize all protocols");
    }

    public async Task Connect()
    {
        var result = await ConnectUntilFirstSuccess();

        EnsureResultIsSuccess(result, "Failed to connect");
    }

    public async Task Reconnect()
    {
        // Reconnect has no fallback: it works only on the current protocol and throws once all
        // protocols are exhausted.
        if (GetCurrentProtocol() is not {} currentProtocol)
        {
            throw new VpnConnectionException("Failed to reconnect");
        }

        await currentProtocol.Reconnect();
    }


    public async Task Disconnect()
    {
        if (GetCurrentProtocol() is not { } currentProtocol)
        {
            return;
        }

        await currentProtocol.Disconnect();
    }

    public async ValueTask DisposeAsync()
    {
        _callbacks = ProtocolCallbacks.Empty;

        // Prevent edge cases where we don't have a current protocol during disposal
        if (GetCurrentProtocol() is not {} protocol)
        {
            return;
        }


        // Only the current protocol is disposed here, because protocols that failed earlier were
        // disposed or disconnected during fallback.
        await DisposeProtocol(protocol);
    }

    private IVpnProtocolStrategy? GetCurrentProtocol()
    {
        return _currentProtocol?.Value;
    }

    private async Task<Result> InitializeUntilFirstSuccess()
    {
        // The error action must advance the cursor; otherwise the do-while loop would retry the
        // same protocol without end.
        var result = await IterateThroughProtocols(
            InitializeProtocol,
            // We need to capture the currentProtocol
            async (currentProtocol, ex) =>
            {
                _logger.Error(ex,
                    $"Failed attempting to initialize to protocol: {currentProtocol.Protocol}. " +
                    $"ConnectionId: {ConnectionId}");

                await NotifyConnectAttemptFailed(ex);

                // The failing protocol is disposed before the cursor moves, so the lambda's
                // argument is still the protocol that failed.
                await DisposeProtocol(currentProtocol);

                UpdateToNextProtocol();
            },
            "initialize");

        return result;
    }

    private async Task<Result> ConnectUntilFirstSuccess()
    {
        var result = await IterateThroughProtocols(
            ConnectToProtocol,
            async (currentProtocol, ex) =>
            {
                _logger.Error(ex,
                    $"Failed attempting to connect to protocol: {currentProtocol.Protocol}. " +
                    $"ConnectionId: {ConnectionId}");

                await NotifyConnectAttemptFailed(ex);

                // Callbacks are detached first, so errors the protocol raises while being torn
                // down are not routed into OnErrorOccured.
                currentProtocol.WithCallbacks(ProtocolCallbacks.Empty);

                // Disconnection could throw exception as well (for instance when the vpn connection was initially terminated by the user)
                await TryDisconnect(currentProtocol);

                UpdateToNextProtocol();

                // After a failed connect the next protocols must be initialized before the loop
                // connects the new current one. If initialization stops early (cancelled or
                // stopped by an error) while a protocol is still current, it throws out of the
                // whole iteration. If it fails because the list ran out, the cursor is null and
                // the loop ends with "Failed to connect".
                var initializeResult = await InitializeUntilFirstSuccess();
                if (initializeResult.IsFailed && _currentProtocol is not null)
                {
                    EnsureResultIsSuccess(initializeResult, "Failed to initialize all protocols");
                }
            },
            "connect");

        return result;
    }

    private async Task<Result> IterateThroughProtocols(
        Func<IVpnProtocolStrategy, Task> action,
        Func<IVpnProtocolStrategy, Exception, Task> errorAction,
        string methodName)
    {
        // Once exhausted, later calls fail at once without touching any protocol.
        if (_currentProtocol is null)
        {
            return Result.Fail($"Failed to {methodName}. All protocols were tried");
        }

        do
        {
            // The token is re-read on every pass, so a cancellation between protocols stops the
            // next attempt.
            var cancellationToken = _context.ConnectionToken;

            if (cancellationToken.IsCancellationRequested)
            {
                return CreateFailedWithCancelled();
            }

            // Try to perform the action on the current protocol
            try
            {
                await action(_currentProtocol.Value);

                return Result.Ok();
            }
            // Cancel the enumeration if there was a cancellation
            catch (OperationCanceledException ex)
            {
                _logger.Warn("Stopping iteration via protocols due to cancel");

                return Result.Fail(new CancelledError(ex));
            }
            // Perform cleanup and let the loop continue
            catch (VpnConnectionException ex)
            {
                // Only the cancelled error code stops the chain; any other VPN error falls through
                // to the next protocol.
                if (!ShouldContinueIteration(ex))
                {
                    _logger.Warn($"Stopping iteration via protocols due to error {ex.ErrorCode}");

                    return Result.Fail(new VpnConnectionError(ex));
                }

                await errorAction(_currentProtocol.Value, ex);
            }
            catch (Exception ex)
            {
                await errorAction(_currentProtocol.Value, ex);
            }
        } while (_currentProtocol is not null);

        // Make failure as no protocol has succeeded
        return Result.Fail($"Failed to {methodName}");
    }

    /// <summary>
    /// Callbacks are attached before Initialize so that errors raised during initialization already
    /// go through OnErrorOccured.
    /// </summary>
    private async Task InitializeProtocol(IVpnProtocolStrategy currentProtocol)
    {
        AddProtocolCallbacks(currentProtocol, _callbacks);

        _context.IncreaseProtocolAttemptCount(currentProtocol.Protocol);

        await NotifyConnectAttempted();

        _logger.Info($"Attempting connect to protocol: {currentProtocol.Protocol}. " +
                     $"Attempt: {GetAttemptNumber()}/{GetTotalAttemptCount()}. " +
                     $"ConnectionId: {ConnectionId}.");

        await currentProtocol.Initialize();
    }

    private int GetAttemptNumber()
    {
        // Gives the 1-based position of the cursor; for the second of three protocols this is 2,
        // logged as "Attempt: 2/3".
        return _protocols.IndexOf(_currentProtocol) + 1;
    }

    private int GetTotalAttemptCount()
    {
        return _protocols.Count;
    }

    /// <summary>
    /// Handles errors a protocol reports after its own call has returned. A non-continuable error
    /// goes straight to the caller. Otherwise the chain disconnects, advances, initializes and
    /// connects the remaining protocols, and the caller's callback gets the original error only if
    /// that fallback fails, so a successful fallback hides the error from the caller.
    /// </summary>
    private async Task OnErrorOccured(IVpnProtocolStrategy protocolStrategy, VpnProtocolErrorOccured errorOccured, VpnExceptionCallbacks furtherCallback)
    {
        await NotifyConnectAttemptFailed(errorOccured);

        if (!ShouldContinueOnVpnError(errorOccured.ErrorCode))
        {
            await furtherCallback(errorOccured);

            return;
        }

        // Cleanup before aborting
        protocolStrategy.WithCallbacks(ProtocolCallbacks.Empty);

        await TryDisconnect(protocolStrategy);

        UpdateToNextProtocol();

        if ((await InitializeUntilFirstSuccess()) is var initializeResult and { IsFailed: true })
        {
            await furtherCallback(errorOccured);

            return;
        }

        if ((await ConnectUntilFirstSuccess()) is var connectResult and { IsFailed: true })
        {
            await furtherCallback(errorOccured);

            return;
        }
    }

    private void AddProtocolCallbacks(IVpnProtocolStrategy currentProtocol, ProtocolCallbacks callbacks)
    {
        // The with-expression builds a copy, so the caller's original error callback stays
        // available as furtherCallback.
        currentProtocol.WithCallbacks(callbacks with
        {
            ErrorOccuredCallback = async (errorOccured) => await OnErrorOccured(currentProtocol, errorOccured, callbacks.ErrorOccuredCallback),
        });
    }

    private async Task TryDisconnect(IVpnProtocolStrategy currentProtocol)
    {
        // Dispose runs in the finally block, so the protocol is released even when Disconnect
        // throws; that exception is only logged.
        try
        {
            await currentProtocol.Disconnect();
        }
        catch (Exception ex)
        {
            // The cursor still points at the failing protocol here, because callers advance it
            // only after TryDisconnect.
            _logger.Error(ex, $"Failed to disconnect from {_currentProtocol!.Value.Protocol}");
        }
        finally
        {
            // Cleanup protocol resources
            await currentProtocol.DisposeAsync();
        }
    }

    private void UpdateToNextProtocol()
    {
        // A null cursor stays null, so extra calls after exhaustion do nothing.
        _currentProtocol = _currentProtocol?.Next;

        _logger.Info($"Updated to next protocol: {_currentProtocol?.Value.Protocol.ToString() ?? "None"}. " +
                     $"ConnectionId: {ConnectionId}");
    }


    private async Task NotifyConnectAttempted()
    {
        // RetryReason is null on the first attempt and otherwise carries the previous failure's
        // code and message.
        await _eventAggregator.PublishAsync(new VpnConnectionAttempted
        {
            ConnectionId = _context.ConnectionId,
            AttemptNr = GetAttemptNumber(),
            TotalAttemptCount = GetTotalAttemptCount(),
            Protocol = _currentProtocol!.Value.Protocol,
            RetryReason = _lastErrorMessage
        });
    }

    private async Task NotifyConnectAttemptFailed(VpnProtocolErrorOccured errorOccured)
    {
        // The error's own Protocol is published, not the cursor's, since the error may arrive from
        // the protocol the callback was bound to.
        SetLastErrorMessage(errorOccured.ErrorCode, errorOccured.ErrorMessage);

        // Notify the last protocol attempt failed
        var attemptNumber = GetAttemptNumber();

        await _eventAggregator.PublishAsync(new VpnConnectionAttemptFailed
        {
            ConnectionId = _context.ConnectionId,
            Protocol = errorOccured.Protocol,
            Location = _location,
            ErrorCode = errorOccured.ErrorCode,
            ErrorMessage = errorOccured.ErrorMessage,
            Exception = null,
            AttemptNumber = attemptNumber,
            IsLastAttempt = attemptNumber == GetTotalAttemptCount()
        });
    }

    private async Task NotifyConnectAttemptFailed(Exception exception)
    {
        // The exception is mapped to a numeric code so both overloads produce the same "code
        // message" retry reason.
        SetLastErrorMessage(VpnConnectionErrorCodeMapper.ToVpnConnectionErrorCode(exception), exception.Message);

        // Notify the last protocol attempt failed
        var attemptNumber = GetAttemptNumber();

        await _eventAggregator.PublishAsync(new VpnConnectionAttemptFailed
        {
            ConnectionId = _context.ConnectionId,
            Protocol = _currentProtocol!.Value.Protocol,
            Location = _location,
            ErrorCode = VpnConnectionErrorCodeMapper.ToVpnConnectionErrorCode(exception),
            ErrorMessage = exception.Message,
            Exception = exception,
            AttemptNumber = attemptNumber,
            IsLastAttempt = attemptNumber == GetTotalAttemptCount()
        });
    }

    private void SetLastErrorMessage(int errorCode, string errorMessage)
    {
        // For example, code 5 with message "timeout" gives "5 timeout".
        _lastErrorMessage = $"{errorCode} {errorMessage}";
    }

    private static async Task ConnectToProtocol(IVpnProtocolStrategy currentProtocol)
    {
        await currentProtocol.Connect();
    }

    private static void EnsureResultIsSuccess(Result result, string message)
    {
        if (result.IsSuccess)
        {
            return;
        }

        // Only the first error is inspected: cancellation and VPN errors rethrow the original
        // exception, and any other failure becomes a new VpnConnectionException with the given
        // message.
        switch (result.Errors.FirstOrDefault())
        {
            case CancelledError { CancelledException: var exception}:
                throw exception;
            case VpnConnectionError { Exception: var exception }:
                throw exception;
            default:
                throw new VpnConnectionException(message);
        }
    }

    /// <summary>
    /// Safely disposes protocol ignoring all errors
    /// </summary>
    private static async Task DisposeProtocol(IVpnProtocolStrategy currentProtocol)
    {
        // Callbacks are detached first so errors raised during disposal do not start another
        // fallback.
        currentProtocol.WithCallbacks(ProtocolCallbacks.Empty);

        await currentProtocol.DisposeAsync();
    }

    private static Result CreateFailedWithCancelled()
    {
        // A new exception is created because no exception was thrown when the token was found
        // cancelled.
        var exception = new OperationCanceledException("Connection was cancelled");

        return Result.Fail(new CancelledError(exception));
    }

    private static bool ShouldContinueIteration(Exception exception)
    {
        // Exceptions that are not VPN exceptions always allow the chain to continue.
        return exception is not VpnConnectionException vpnConnectionException ||
               ShouldContinueOnVpnError(vpnConnectionException.ErrorCode);
    }

    private static bool ShouldContinueOnVpnError(int? errorCode)
    {
        // Abort if the user has cancelled the connection
        if (errorCode is VpnConnectionErrorCode.VpnConnectionCancelled)
        {
            return false;
        }

        return true;
    }
}

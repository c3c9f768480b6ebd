/*
 * Turns four split-tunnel and VPN adapter rebind commands into calls on the divert service, and
 * reports each outcome as a status event through the event aggregator. Each enable first clears
 * any earlier setting, then validates the arguments and applies them. If the call fails with a
 * driver error, it may start the driver and try once more. Each disable only calls the service
 * when the driver reports running. Every exception is caught by Result.Try, logged, and turned
 * into an error whose driver code, or -1 when there is none, becomes the published status code.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.SplitTunnel;
using Calvelix.SplitTunnel.Utilities;
using Calvelix.Utilities;
using System.Net;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Service.Features.Bypasser.Driver;
using Calvelix.Service.Features.Bypasser.Errors;
using Calvelix.Service.Features.Bypasser.Options;
using Calvelix.Service.Features.Bypasser.Splitting;
using Calvelix.Service.Features.Bypasser.Validators;

namespace Calvelix.Service.Firewall.Features.SharkDivert.Commands.Handler;

/// <summary>
/// A single handler for the four split-tunnel and rebind commands. Every path publishes exactly
/// one status event.
/// </summary>
public class SharkDivertCommandsHandler :
    IRequestHandler<EnableAppSplitTunnelCommand>,
    IRequestHandler<DisableAppSplitTunnelCommand>,
    IRequestHandler<EnableVpnAdapterRebindCommand>,
    IRequestHandler<DisableVpnAdapterRebindCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Performs the actual enable and disable calls; failures surface as exceptions that the Try
    /// wrappers below convert into results.
    /// </summary>
    private readonly ISharkDivert _sharkDivertService;
    /// <summary>
    /// Used only to ask whether the driver is running and to start it before a retry.
    /// </summary>
    private readonly ISharkDivertDriver _sharkDivertDriver;
    /// <summary>
    /// Supplies the whitelisted app paths that validation merges into the split-tunnel arguments.
    /// </summary>
    private readonly BypasserOptions _bypasserOptions;

    public SharkDivertCommandsHandler(IEventAggregator eventAggregator,
                                      ISharkDivert sharkDivertService,
                                      ISharkDivertDriver sharkDivertDriver,
                                      BypasserOptions bypasserOptions)
    {
        _eventAggregator = eventAggregator;
        _sharkDivertService = sharkDivertService;
        _sharkDivertDriver = sharkDivertDriver;
        _bypasserOptions = bypasserOptions;
    }

    public Task Handle(DisableAppSplitTunnelCommand request, CancellationToken cancellationToken)
    {
        return DisableAppSplitTunnel();
    }

    public Task Handle(DisableVpnAdapterRebindCommand request, CancellationToken cancellationToken)
    {
        return DisableVpnAdapterRebind();
    }

    public Task Handle(EnableAppSplitTunnelCommand request, CancellationToken cancellationToken)
    {
        return EnableAppSplitTunnel(request.MainIp, request.TunnelIp, request.Apps, request.IsReverse);
    }

    public Task Handle(EnableVpnAdapterRebindCommand request, CancellationToken cancellationToken)
    {
        return EnableVpnAdapterRebind(request.VpnAdapterIp, request.WhitelistedApps, request.WhitelistedIps);
    }

    /// <summary>
    /// Runs clear, validate, apply, then optionally start the driver and retry, publishing one
    /// AppSplitTunnelStatusChanged that echoes the requested apps and reverse flag.
    /// </summary>
    private async Task EnableAppSplitTunnel(string mainIp, string tunnelIp, string[] apps, bool isReverse)
    {
        // Clears any earlier split tunnel before applying the new one. The Result is discarded, so
        // a failure here is only logged and never stops the enable.
        TryDisableAppSplitTunnelWhileDriverMissingExpected();

        // Any exception thrown by validation is caught and wrapped as an ExceptionalError by
        // BypasserExceptionHandler, so IsFailed covers invalid input without throwing out of the
        // handler.
        Result<EnableSplitTunnelArguments> enableSplitTunnelArguments = Result.Try(() =>
            SharkDivertParametersValidator.ValidateEnableSplitTunnelArguments(
                mainIp,
                tunnelIp,
                apps,
                _bypasserOptions.WhiteListedAppPaths,
                isReverse), BypasserExceptionHandler);


        // Invalid arguments end the request here. The earlier split tunnel is already cleared, so
        // it is reported off with status -1, as for any failure without a driver code.
        if (enableSplitTunnelArguments.IsFailed)
        {
            await PublishBypasserStatusChanged(false, -1, apps, isReverse);
            return;
        }

        // Reuses the already validated arguments, so a retry repeats the exact same service call
        // without validating again.
        Result RetryEnableAppSplitTunnel() => TryEnableAppSplitTunnel(enableSplitTunnelArguments.Value);

        async Task HandleFailed(int statusCode) => await PublishBypasserStatusChanged(false, statusCode, apps, isReverse);
        async Task HandleSuccess() => await PublishBypasserStatusChanged(true, 0, apps, isReverse);

        // The result is either success or failure, so exactly one of the two continuations below
        // publishes.
        Result enableSplitTunnelResult = TryEnableAppSplitTunnelWhileDriverMissingExpected(enableSplitTunnelArguments.Value);
        await enableSplitTunnelResult.OnSuccessAsync(HandleSuccess);
        await enableSplitTunnelResult.OnFailureAsync(async errors =>
        {
            // HandleRetry decides between a single retry after starting the driver and an
            // immediate failure event.
            await HandleRetry(errors, RetryEnableAppSplitTunnel, HandleFailed, HandleSuccess);
        });
    }

    /// <summary>
    /// Follows the same clear, validate, apply and retry sequence as the split-tunnel path, but
    /// publishes VpnAdapterRebindStatusChanged, which carries only the on flag and a status code.
    /// </summary>
    private async Task EnableVpnAdapterRebind(IPAddress vpnAdapterIp, string[] whitelistedApps, string[] whitelistedIps)
    {
        // Clears an earlier rebind first; as with the split tunnel, the outcome is ignored apart
        // from logging.
        TryDisableVpnAdapterRebindWhileDriverMissingExpected();

        Result<EnableVpnAdapterRebindArguments> enableVpnAdapterRebindArguments = Result.Try(
            () => SharkDivertParametersValidator.ValidateEnableVpnAdapterRebindArguments(vpnAdapterIp, whitelistedApps, whitelistedIps),
            BypasserExceptionHandler);

        // A failed validation ends the request here; the earlier rebind is already cleared, so it
        // is reported off with status -1.
        if (enableVpnAdapterRebindArguments.IsFailed)
        {
            await PublishRebindStatusChanged(false, -1);
            return;
        }

        Result TryEnableRebind() => TryEnableVpnAdapterRebind(enableVpnAdapterRebindArguments.Value);

        async Task HandleFailed(int statusCode) => await PublishRebindStatusChanged(false, statusCode);
        async Task HandleSuccess() => await PublishRebindStatusChanged(true, 0);

        Result enableVpnAdapterRebindResult = TryEnableVpnAdapterRebindWhileDriverMissingExpected(enableVpnAdapterRebindArguments.Value);
        await enableVpnAdapterRebindResult.OnSuccessAsync(HandleSuccess);
        await enableVpnAdapterRebindResult.OnFailureAsync(async errors =>
        {
            await HandleRetry(errors, TryEnableRebind, HandleFailed, HandleSuccess);
        });
    }

    /// <summary>
    /// The published flag reflects the state after the attempt: off on success, and still on when
    /// disabling failed.
    /// </summary>
    private async Task DisableAppSplitTunnel()
    {
        // A driver that is not running cannot hold a split tunnel, so the feature is reported off
        // with status 0 and the service is not called.
        if (!await _sharkDivertDriver.IsDriverRunning())
        {
            await PublishBypasserStatusChanged(false);
            return;
        }

        Result result = TryDisableAppSplitTunnel();

        await result.OnSuccessAsync(async () =>
        {
            await PublishBypasserStatusChanged(false);
        });
        await result.OnFailureAsync(async errors =>
        {
            // Takes the first DriverError, if any. For example, a failure from a non-driver
            // exception has no DriverError, so the cast yields null and -1 is published.
            var driverError = errors.FirstOrDefault(a => a is DriverError) as DriverError;
            await PublishBypasserStatusChanged(true, (int?)driverError?.ErrorCode ?? -1);
        });
    }

    /// <summary>
    /// Mirrors DisableAppSplitTunnel for the rebind feature, with the same driver-running short-cut
    /// and the same status codes.
    /// </summary>
    private async Task DisableVpnAdapterRebind()
    {
        if (!await _sharkDivertDriver.IsDriverRunning())
        {
            await PublishRebindStatusChanged(false);
            return;
        }

        Result result = TryDisableVpnAdapterRebind();

        await result.OnSuccessAsync(async () =>
        {
            await PublishRebindStatusChanged(false);
        });
        await result.OnFailureAsync(async errors =>
        {
            var driverError = errors.FirstOrDefault(a => a is DriverError) as DriverError;
            await PublishRebindStatusChanged(true, (int?)driverError?.ErrorCode ?? -1);
        });
    }

    /// <summary>
    /// Used only for the retry after starting the driver; its exception mapper passes the same
    /// arguments to OnExceptionInternal as the first-attempt variant below.
    /// </summary>
    private Result TryEnableVpnAdapterRebind(EnableVpnAdapterRebindArguments args)
    {
        return Result.Try(() =>
        {
            _sharkDivertService.EnableVpnAdapterRebind(
                args.TunnelAdapterIpAddress,
                args.WhitelistedAppsInfo,
                args.WhitelistedIpAddresses);
        }, OnExceptionWhileEnablingWithRebind);
    }

    private Result TryEnableVpnAdapterRebindWhileDriverMissingExpected(EnableVpnAdapterRebindArguments args)
    {
        return Result.Try(() =>
        {
            _sharkDivertService.EnableVpnAdapterRebind(
                args.TunnelAdapterIpAddress,
                args.WhitelistedAppsInfo,
                args.WhitelistedIpAddresses);
        }, OnExceptionWhileEnablingWithRebindAndDriverMissingErrorExpected);
    }

    private Result TryEnableAppSplitTunnel(EnableSplitTunnelArguments args)
    {
        return Result.Try(() =>
        {
            _sharkDivertService.EnableSplitTunneling(
                args.MainAdapterIpAddress,
                args.TunnelAdapterIpAddress,
                args.IsReverse,
                args.ApplicationsLists.SplitAppsApplicationInfo,
                args.ApplicationsLists.WhitelistedAppsApplicationInfo);
        }, OnExceptionWhileEnabling);
    }
    
    /// <summary>
    /// First attempt of the split-tunnel enable; its failures are the ones inspected by
    /// HandleRetry.
    /// </summary>
    private Result TryEnableAppSplitTunnelWhileDriverMissingExpected(EnableSplitTunnelArguments args)
    {
        return Result.Try(() =>
        {
            _sharkDivertService.EnableSplitTunneling(
                args.MainAdapterIpAddress,
                args.TunnelAdapterIpAddress,
                args.IsReverse,
                args.ApplicationsLists.SplitAppsApplicationInfo,
                args.ApplicationsLists.WhitelistedAppsApplicationInfo);
        }, OnExceptionWhileEnablingAndDriverMissingErrorExpected);
    }

    private Result TryDisableVpnAdapterRebind()
    {
        return Result.Try(() =>
        {
            _sharkDivertService.DisableVpnAdapterRebind();
        }, OnExceptionWhileDisablingWithRebind);
    }
    
    /// <summary>
    /// Returns nothing because callers only need the side effect of clearing state; exceptions are
    /// still logged through the mapper.
    /// </summary>
    private void TryDisableVpnAdapterRebindWhileDriverMissingExpected()
    {
        Result.Try(() =>
        {
            _sharkDivertService.DisableVpnAdapterRebind();
        }, OnExceptionWhileDisablingWithRebindAndDriverMissingErrorExpected);
    }

    private Result TryDisableAppSplitTunnel()
    {
        return Result.Try(() =>
        {
            _sharkDivertService.DisableSplitTunneling();
        }, OnExceptionWhileDisabling);
    }
    
    private void TryDisableAppSplitTunnelWhileDriverMissingExpected()
    {
        Result.Try(() =>
        {
            _sharkDivertService.DisableSplitTunneling();
        }, OnExceptionWhileDisablingAndDriverMissingErrorExpected);
    }

    private static Error OnExceptionWhileEnablingWithRebindAndDriverMissingErrorExpected(Exception ex)
    {
        return OnExceptionInternal(ex, "enabling", true);
    }

    private static Error OnExceptionWhileEnablingWithRebind(Exception ex)
    {
        return OnExceptionInternal(ex, "enabling", true);
    }
    
    private static Error OnExceptionWhileDisablingWithRebindAndDriverMissingErrorExpected(Exception ex)
    {
        return OnExceptionInternal(ex, "disabling", true);
    }
    
    private static Error OnExceptionWhileDisablingWithRebind(Exception ex)
    {
        return OnExceptionInternal(ex, "disabling", true);
    }

    private static Error OnExceptionWhileEnablingAndDriverMissingErrorExpected(Exception ex)
    {
        return OnExceptionInternal(ex, "enabling", false);
    }

    private static Error OnExceptionWhileEnabling(Exception ex)
    {
        return OnExceptionInternal(ex, "enabling", false);
    }
    
    private static Error OnExceptionWhileDisablingAndDriverMissingErrorExpected(Exception ex)
    {
        return OnExceptionInternal(ex, "disabling", false);
    }

    private static Error OnExceptionWhileDisabling(Exception ex)
    {
        return OnExceptionInternal(ex, "disabling", false);
    }

    /// <summary>
    /// Builds the error that drives the status code: a DriverResultCodeException becomes a
    /// DriverError carrying its ResultCode, while the raw code goes only to the log. Any other
    /// exception becomes a plain Error, which callers report as -1.
    /// </summary>
    private static Error OnExceptionInternal(Exception ex, string action, bool isRebind)
    {
        // The isRebind flag only selects the feature name used in the log text.
        string feature = isRebind ? "Vpn adapter rebind" : "AppSplit tunnel";

        if (ex is DriverResultCodeException driverEx)
        {
            _logger.Error($"{feature} {action} failed with message: {driverEx.Message}. ERROR CODE: {driverEx.RawResultCode}");
            return new DriverError(driverEx.ResultCode);
        }

        _logger.Error($"{feature} {action} failed with message: {ex.Message}. ERROR CODE: Unknown");
        // Carries no driver code, so HandleRetry and the disable paths see no DriverError and fall
        // back to status -1.
        return new Error(string.Empty);
    }

    /// <summary>
    /// Handles validation exceptions only; the ExceptionalError it returns is never a DriverError,
    /// although the enable paths stop on it before HandleRetry runs.
    /// </summary>
    private static IError BypasserExceptionHandler(Exception ex)
    {
        _logger.Error("Failed to enable bypasser with: " + ex.Message);

        return new ExceptionalError(ex);
    }

    /// <summary>
    /// Decides the final event after a failed first enable; every branch invokes exactly one of
    /// failureFunc or successFunc.
    /// </summary>
    private async Task HandleRetry(List<IError> errors, Func<Result> retryFunc, Func<int, Task> failureFunc, Func<Task> successFunc)
    {
        // Failures without a driver code cannot be traced to a stopped driver, so no retry is
        // tried and -1 is reported.
        if (errors.Any(a => a is DriverError) is false)
        {
            await failureFunc(-1);
            return;
        }

        // Only the first DriverError is considered; any later ones are ignored.
        var error = errors.First(a => a is DriverError) as DriverError;

        bool isDriverNotRunningError = await IsDriverNotRunningError(error!);

        if (isDriverNotRunningError)
        {
            // Starts the driver and retries exactly once. If the retry fails, the status code
            // published is the code from the first attempt, not one from the retry.
            await _sharkDivertDriver.StartDriver();
            Result retryResult = retryFunc();
            await retryResult.OnSuccessAsync(async () => await successFunc());
            await retryResult.OnFailureAsync(async () => await failureFunc((int)error!.ErrorCode));
        }
        else
        {
            await failureFunc((int)error!.ErrorCode);
        }

        return;
    }

    private async Task<bool> IsDriverNotRunningError(DriverError error) => await IsDriverNotRunningError((int)error.ErrorCode);

    /// <summary>
    /// Both conditions must hold: error code 2 alone is not enough if the driver still reports
    /// running, and a stopped driver with any other code is not retried.
    /// </summary>
    private async Task<bool> IsDriverNotRunningError(int errorCode) => errorCode == 2 && !await _sharkDivertDriver.IsDriverRunning();


    private async Task PublishRebindStatusChanged(bool isOn, int statusCode = 0) =>
        await _eventAggregator.PublishAsync(new VpnAdapterRebindStatusChanged(isOn, statusCode));
    
    /// <summary>
    /// Disable paths omit apps and isReverse, so their events carry an empty app array and
    /// IsReverse false.
    /// </summary>
    private async Task PublishBypasserStatusChanged(bool isOn, int statusCode = 0, string[]? apps = null, bool isReverse = false) =>
        await _eventAggregator.PublishAsync(new AppSplitTunnelStatusChanged
        {
            IsOn = isOn,
            StatusCode = statusCode,
            BypassedApps = apps ?? [],
            IsReverse = isReverse
        });
}

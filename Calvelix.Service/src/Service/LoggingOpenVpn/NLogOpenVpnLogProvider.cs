/*
 * Adapts the Calvelix.Logging provider interface to NLog for OpenVPN output. Only the logger named
 * "OpenVpnProcessLog" writes anything. It sends each message to the NLog logger "OpenVpn.Process",
 * which the OpenVpn* rule in Log.Configure routes to the OpenVPN log file. Any other name gets a
 * logger that discards everything, and context scopes are accepted but have no effect.
 */
using System;
using Calvelix.Logging;
using LogLevel = Calvelix.Logging.LogLevel;
using Logger = Calvelix.Logging.Logger;

namespace Calvelix.Service.LoggingOpenVpn;

internal class NLogOpenVpnLogProvider : ILogProvider
{
    private static readonly global::NLog.Logger ProcessLogger = global::NLog.LogManager.GetLogger("OpenVpn.Process");

    public IDisposable OpenNestedContext(string message)
    {
        return new DisposableStub();
    }

    public IDisposable OpenMappedContext(string key, object value, bool destructure = false)
    {
        return new DisposableStub();
    }

    public Logger GetLogger(string name)
    {
        return name == "OpenVpnProcessLog" ? new Logger(NLog) : new Logger(NLogStub);
    }

    /// <summary>
    /// Returns false and writes nothing on every call.
    /// </summary>
    private static bool NLogStub(LogLevel _, Func<string> __, Exception ___, object[] ____) => false;

    private bool NLog(LogLevel logLevel, Func<string> message, Exception exception, object[] formatParameters)
    {
        var messageText = message?.Invoke();

        // A call with neither a message nor an exception writes nothing, yet still returns true.
        if (messageText == null && exception == null)
        {
            return true;
        }

        switch (logLevel)
        {
            case LogLevel.Trace:
                // Trace entries go out at NLog Debug with a "Trace: " prefix. For Trace and Debug,
                // the exception is folded into the text rather than passed separately, and
                // formatParameters is never applied at any level.
                ProcessLogger.Debug("Trace: " + messageText + (exception == null ? "" : " Exception: " + exception));
                break;

            case LogLevel.Debug:
                ProcessLogger.Debug(messageText + (exception == null ? "" : " Exception: " + exception));
                break;

            case LogLevel.Info:
                ProcessLogger.Info(exception, messageText);
                break;

            case LogLevel.Warn:
                ProcessLogger.Warn(exception, messageText);
                break;

            case LogLevel.Error:
                ProcessLogger.Error(exception, messageText);
                break;

            case LogLevel.Fatal:
                ProcessLogger.Fatal(exception, messageText);
                break;

            default:
                // An unknown level value throws instead of being logged.
                throw new ArgumentOutOfRangeException("loglevel", logLevel, null);
        }

        return true;
    }

    private class DisposableStub : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

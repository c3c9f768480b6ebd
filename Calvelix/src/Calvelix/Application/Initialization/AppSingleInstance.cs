using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Application.Initialization;

/// <summary>
/// Keeps one copy of the app running in a user session. A second copy hands its arguments to the
/// running one over a pipe and ends; the running one raises BringToFront and OtherInstanceStarted.
/// </summary>
public static class AppSingleInstance
{
    private const string InstanceMutexName = "Calvelix.App.SingleInstance";
    private const string OtherInstancePipeName = "Calvelix.App.OtherInstance";

    private static Mutex _instanceMutex;
    private static readonly CancellationTokenSource _stopListening = new();
    private static bool _isFirstInstance;

    /// <summary>
    /// Raised on a thread-pool thread; handlers move to the UI thread themselves.
    /// </summary>
    public static event EventHandler BringToFront;

    /// <summary>
    /// Raised after BringToFront with the arguments the second copy was started with.
    /// </summary>
    public static event EventHandler<string[]> OtherInstanceStarted;

    /// <summary>
    /// True when the app was started to show its window (not with /noShow, to the tray) or has
    /// been brought to the front since.
    /// </summary>
    public static bool IsActive { get; private set; }

    /// <summary>
    /// True while one of the app's windows has the focus.
    /// </summary>
    public static bool IsWindowActive { get; private set; }

    /// <summary>
    /// Returns false when another copy already runs; that copy is then handed the arguments.
    /// </summary>
    public static bool Start(System.Windows.Application application, bool showWindow, string[] arguments)
    {
        _instanceMutex = new Mutex(true, InstanceMutexName, out _isFirstInstance);
        if (!_isFirstInstance)
        {
            SendToRunningInstance(arguments);
            return false;
        }

        IsActive = showWindow;
        application.Activated += (_, _) => IsWindowActive = true;
        application.Deactivated += (_, _) => IsWindowActive = false;
        _ = ListenForOtherInstances(_stopListening.Token);

        return true;
    }

    public static void FireBringToFront()
    {
        IsActive = true;
        BringToFront?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Called on the thread that called Start; only the first copy owns the mutex.
    /// </summary>
    public static void Stop()
    {
        _stopListening.Cancel();
        if (_isFirstInstance)
        {
            _instanceMutex.ReleaseMutex();
        }

        _instanceMutex?.Dispose();
    }

    private static void SendToRunningInstance(string[] arguments)
    {
        using var pipe = new NamedPipeClientStream(".", OtherInstancePipeName, PipeDirection.Out);
        pipe.Connect(5000);
        using var writer = new StreamWriter(pipe);
        foreach (var argument in arguments)
        {
            writer.WriteLine(argument);
        }
    }

    private static async Task ListenForOtherInstances(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            var arguments = new List<string>();
            try
            {
                await using var pipe = new NamedPipeServerStream(OtherInstancePipeName, PipeDirection.In, 1,
                    PipeTransmissionMode.Byte, PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
                await pipe.WaitForConnectionAsync(cancellationToken);
                using var reader = new StreamReader(pipe);
                while (await reader.ReadLineAsync(cancellationToken) is { } argument)
                {
                    arguments.Add(argument);
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (IOException)
            {
                // A copy that left before it finished writing only brings the window to the front.
            }

            FireBringToFront();
            OtherInstanceStarted?.Invoke(null, arguments.ToArray());
        }
    }
}

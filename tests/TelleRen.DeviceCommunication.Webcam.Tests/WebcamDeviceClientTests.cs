using Microsoft.Win32.SafeHandles;
using TelleRen.DeviceCommunication.Webcam.Authentication;
using TelleRen.DeviceCommunication.Webcam.Clients;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using TelleRen.DeviceCommunication.Webcam.Driver;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Handles;
using Xunit;

namespace TelleRen.DeviceCommunication.Webcam.Tests;

/// <summary>
/// The client's request job over a driver that keeps its list in memory.
/// </summary>
public class WebcamDeviceClientTests
{
    /// <summary>
    /// An upper bound for each wait, not how long the steps are expected to take.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    private readonly InMemoryDriver _driver = new();

    [Fact]
    public void UnansweredRequest_IsBlockedAfterTheTimeout_AndNewOnesAreAcknowledged()
    {
        // One request is already waiting for an answer and one is new.
        _driver.Add(1, 7, EValvotorAccessStatus.AccessWaiting);
        _driver.Add(2, 8, EValvotorAccessStatus.AccessNew);
        using var client = CreateClient();
        var requested = new List<string>();
        var cancelled = new TaskCompletionSource<string>();
        client.AccessRequested += c => requested.Add(c.Request.RequestId);
        client.AccessRequestCancelled += c => cancelled.TrySetResult(c.Request.RequestId);

        // The short timeout lets the unanswered request be blocked within the test.
        Assert.True(client.Start(TimeSpan.FromMilliseconds(100)));
        // Wakes the job's wait so that it reads the list.
        _driver.SignalChange();

        // A request id joins the access id and the device id: access 1 on device 7 gives "1_7".
        Assert.Equal("1_7", cancelled.Task.WaitAsync(Timeout).Result);
        // Only the waiting request raised AccessRequested; the new one was only acknowledged.
        Assert.Equal(new[] { "1_7" }, requested);
        Assert.Equal(EValvotorAccessStatus.AccessBlocked, _driver.StatusOf(1));
        Assert.Equal(EValvotorAccessStatus.AccessAcknowledged, _driver.StatusOf(2));
    }

    [Fact]
    public void ApprovedRequest_IsAllowed()
    {
        _driver.Add(1, 7, EValvotorAccessStatus.AccessWaiting);
        using var client = CreateClient();
        var cancelled = false;
        // The approval comes from another thread after the handler has returned.
        client.AccessRequested += c => Task.Run(() => client.ApproveAccessToRequest(c.Request.RequestId));
        client.AccessRequestCancelled += _ => cancelled = true;

        // Five seconds leaves time to approve before the timeout would block the request.
        client.Start(TimeSpan.FromSeconds(5));
        _driver.SignalChange();

        Assert.True(SpinWait.SpinUntil(() => _driver.StatusOf(1) == EValvotorAccessStatus.AccessAllowed, Timeout));
        client.Stop();
        // An approved request must not also be reported as cancelled.
        Assert.False(cancelled);
    }

    [Fact]
    public void DecidedRequests_KeepOnlyTheLatestOfEachDevice()
    {
        // Device 7 has two decided requests, so the older one (3) is dropped; device 8 keeps its
        // only one.
        _driver.Add(3, 7, EValvotorAccessStatus.AccessAllowed);
        _driver.Add(5, 7, EValvotorAccessStatus.AccessAllowed);
        _driver.Add(4, 8, EValvotorAccessStatus.AccessBlocked);
        using var client = CreateClient();

        client.Start(TimeSpan.FromSeconds(5));

        // No change signal is sent, so the pruning happens on the read that follows Start.
        Assert.True(SpinWait.SpinUntil(() => _driver.AccessIds().SequenceEqual(new ulong[] { 5, 4 }), Timeout));
    }

    [Fact]
    public void Restart_KeepsTheNewConnection_WhenTheStoppedJobEndsAfterIt()
    {
        using var client = CreateClient();
        Assert.True(client.Start(Timeout));
        // The first job must be inside its wait before it is stopped.
        Assert.True(SpinWait.SpinUntil(() => _driver.Waiting, Timeout));

        // The stopped job stays in its wait until the new session has started.
        _driver.HoldWaits();
        client.Stop();
        Assert.True(client.Start(Timeout));
        _driver.ReleaseWaits();

        // The handle must stay connected for a whole second: the old job ending late must not
        // close the new session's handle.
        Assert.False(SpinWait.SpinUntil(() => !_driver.LastHandle.IsConnected, TimeSpan.FromSeconds(1)));
        // Each start opens its own handle.
        Assert.Equal(2, _driver.HandlesCreated);
    }

    [Fact]
    public void FailedAuthentication_KeepsTheClientDisconnected()
    {
        using var client = CreateClient(authenticated: false);

        Assert.False(client.Start(TimeSpan.FromSeconds(1)));
        Assert.False(client.IsConnectionAvailable());
        // A failed authentication returns before any handle is opened.
        Assert.Equal(0, _driver.HandlesCreated);
    }

    private WebcamDeviceClient CreateClient(bool authenticated = true)
    {
        return new WebcamDeviceClient(_driver, new FixedAuthenticator(authenticated), new PlainContextFactory());
    }

    private sealed class FixedAuthenticator(bool result) : IAuthenticator
    {
        public bool Authenticate() => result;
    }

    private sealed class PlainContextFactory : IRequestContextFactory
    {
        public WebcamRequestContext CreateForRequest(WebcamRequest request) => new(request, null, false, true, true);
    }

    private sealed class OpenHandle : IFileHandle
    {
        public bool IsConnected { get; private set; } = true;

        /// <summary>
        /// ownsHandle is false, so disposing the SafeFileHandle never tries to close the dummy
        /// value.
        /// </summary>
        public SafeFileHandle EnsureOpenedHandle() => new(new IntPtr(1), ownsHandle: false);

        /// <summary>
        /// Closing only marks the handle disconnected, which the restart test watches.
        /// </summary>
        public void TryClose() => IsConnected = false;
    }

    /// <summary>
    /// Hands out copies, as the real driver does; a wait ends on a change signal or on Cancel.
    /// </summary>
    private sealed class InMemoryDriver : IWebcamDriverControl
    {
        private readonly object _sync = new();
        /// <summary>
        /// Counts signals: each SignalChange or Cancel lets exactly one wait through.
        /// </summary>
        private readonly SemaphoreSlim _wake = new(0);
        /// <summary>
        /// Starts set, so waits pass straight through until HoldWaits.
        /// </summary>
        private readonly ManualResetEventSlim _waitsReleased = new(true);
        private List<WebcamRequest> _requests = new();
        private bool _cancelled;

        public int HandlesCreated { get; private set; }

        public IFileHandle LastHandle { get; private set; }

        public bool Waiting { get; private set; }

        public void HoldWaits() => _waitsReleased.Reset();

        public void ReleaseWaits() => _waitsReleased.Set();

        public void Add(ulong accessId, ulong deviceId, EValvotorAccessStatus status)
        {
            lock (_sync) _requests.Add(new WebcamRequest(accessId, deviceId, null, 100, status));
        }

        public EValvotorAccessStatus StatusOf(ulong accessId)
        {
            lock (_sync) return _requests.Single(r => r.AccessId == accessId).Status;
        }

        public ulong[] AccessIds()
        {
            lock (_sync) return _requests.Select(r => r.AccessId).ToArray();
        }

        public void SignalChange() => _wake.Release();

        public IFileHandle Create()
        {
            HandlesCreated++;
            return LastHandle = new OpenHandle();
        }

        public bool Cancel(IFileHandle handle)
        {
            // The flag is cleared by the wait that sees it, so one Cancel interrupts one wait.
            lock (_sync) _cancelled = true;
            _wake.Release();
            return true;
        }

        public void WaitForRequestChanges(IFileHandle handle)
        {
            Waiting = true;
            _wake.Wait();
            // A woken wait is held here, which lets a test keep a stopped job from finishing.
            _waitsReleased.Wait();
            lock (_sync)
            {
                if (_cancelled)
                {
                    _cancelled = false;
                    throw new WaitInterrupted();
                }
            }
        }

        public WebcamRequest[] GetRequests(IFileHandle handle)
        {
            // Copies, so the client's changes reach the stored list only through SetRequests.
            lock (_sync) return Copy(_requests).ToArray();
        }

        public void SetRequests(IFileHandle handle, WebcamRequest[] requests)
        {
            // Replaces the whole list, which is how pruned requests disappear.
            lock (_sync) _requests = Copy(requests).ToList();
        }

        private static IEnumerable<WebcamRequest> Copy(IEnumerable<WebcamRequest> requests) =>
            requests.Select(r => new WebcamRequest(r.AccessId, r.DeviceId, r.HardwareId, r.ProcessId, r.Status));
    }
}

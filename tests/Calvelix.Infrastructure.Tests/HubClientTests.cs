using Calvelix.Communication.Internal.Client.Common;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Communication.Internal.Client.SignalR.Options;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Subscriptions;
using Calvelix.Infrastructure.Antivirus;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.Features.VpnConnection.Adapters;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.Infrastructure.VPN.Resolvers;
using Calvelix.ServiceContracts.VpnConnection.Models;
using NSubstitute;
using DomainConnectionReason = Calvelix.Domain.VPN.ConnectionReason;
using DomainIntent = Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent;

namespace Calvelix.Infrastructure.Tests;

public class HubClientTests
{
    /// <summary>
    /// The availability stub answers only for this name. The same name is given in
    /// HubConnectionOptions, so the hub connection asks about exactly this service.
    /// </summary>
    private const string AntivirusServiceName = "CalvelixAntivirus";

    [Fact]
    public async Task AntivirusSettingsCallsReachTheSettingsHubWithTheirArguments()
    {
        var (connection, client) = CreateAntivirusSettingsClient(serviceRunning: true);
        // This lookup works only because building the antivirus hub connection already asked the
        // recording connection for a "SettingsHub" proxy.
        var settingsHub = connection.Hubs["SettingsHub"];
        // Invoke<T> on the recording proxy casts whatever is stored under the method name. Without
        // this entry the call throws KeyNotFoundException.
        settingsHub.Answers["IsNewAntivirusService"] = true;
        var expiresAt = new DateTime(2027, 1, 31, 0, 0, 0, DateTimeKind.Utc);

        var setResult = await client.SetSubscriptionExpirationDate(expiresAt);
        var isNew = await client.IsNewAntivirusService();

        Assert.True(setResult.IsSuccess);
        Assert.True(isNew.IsSuccess && isNew.Value);
        Assert.Equal(2, settingsHub.Calls.Count);
        Assert.Equal("SetSubscriptionExpirationDate", settingsHub.Calls[0].Method);
        Assert.Equal(new object?[] { expiresAt }, settingsHub.Calls[0].Args);
        Assert.Equal("IsNewAntivirusService", settingsHub.Calls[1].Method);
    }

    [Fact]
    public async Task AntivirusCallFailsInItsResultAndSendsNothingWhileTheServiceIsNotRunning()
    {
        // With the service reported as stopped, the failure must come back in the Result rather
        // than as an exception. No hub call may be recorded.
        var (connection, client) = CreateAntivirusSettingsClient(serviceRunning: false);

        var result = await client.ApproveRootCertificate();

        Assert.True(result.IsFailed);
        Assert.Empty(connection.Hubs["SettingsHub"].Calls);
    }

    [Fact]
    public async Task DisconnectReachesTheVpnConnectionHubWithTheReasonAndIntentCarriedOverByName()
    {
        var vpnConnectionHub = new RecordingHubProxy();
        var hubs = CreateVpnHubConnection(vpnConnectionHub);
        var adapter = new VpnConnectionAdapter(
            new VpnConnectionClient(hubs),
            Substitute.For<ILocationResolver>(),
            Substitute.For<ISettingsStorage>(),
            Substitute.For<IRestrictedModeState>(),
            Substitute.For<ISubscriptionManager>());

        // Domain enum values go in, and the request must carry the contract values with the same
        // names.
        await adapter.Disconnect(DomainConnectionReason.ReconnectAfterDrop, DomainIntent.Logout);

        var call = Assert.Single(vpnConnectionHub.Calls);
        Assert.Equal("Disconnect", call.Method);
        var request = Assert.IsType<VpnDisconnectRequest>(Assert.Single(call.Args));
        Assert.Equal(ConnectionReason.ReconnectAfterDrop, request.ConnectionReason);
        Assert.Equal(ConnectionChangeIntent.Logout, request.ConnectionChangeIntent);
    }

    [Fact]
    public async Task PauseSendsItsDurationToTheVpnConnectionHubAndResumeOrCancelEndItThroughDisablePause()
    {
        var vpnConnectionHub = new RecordingHubProxy();
        Calvelix.Domain.VPN.IPauseVpnClient pauseClient = new VpnConnectionClient(CreateVpnHubConnection(vpnConnectionHub));

        await pauseClient.EnablePauseAsync(TimeSpan.FromMinutes(15));
        await pauseClient.DisablePauseAsync();
        // Resume and cancel both end the pause with DisablePause. Only Pause carries an argument,
        // the duration.
        await pauseClient.CancelPauseAsync(forcePause: true);

        Assert.Equal(new[] { "Pause", "DisablePause", "DisablePause" }, vpnConnectionHub.Calls.Select(c => c.Method));
        Assert.Equal(new object?[] { TimeSpan.FromMinutes(15) }, vpnConnectionHub.Calls[0].Args);
    }

    private static (RecordingHubConnection, AntivirusSettingsClient) CreateAntivirusSettingsClient(bool serviceRunning)
    {
        var connection = new RecordingHubConnection();
        var availabilityChecker = Substitute.For<IServiceAvailabilityChecker>();
        availabilityChecker.IsServiceAvailable(AntivirusServiceName).Returns(serviceRunning);
        var hubs = new AntivirusHubConnection(connection, availabilityChecker,
            new HubConnectionOptions { ServiceName = AntivirusServiceName });
        // The connected event is raised after the hub connection is built, so a handler it
        // attached is already there to receive it.
        connection.RaiseConnected();
        return (connection, new AntivirusSettingsClient(hubs));
    }

    /// <summary>
    /// Only the VPN connection hub is wired; the client under test touches no other.
    /// </summary>
    private static VpnHubConnection CreateVpnHubConnection(RecordingHubProxy vpnConnectionHub) =>
        new(null!, null!, null!, null!, null!, null!, null!, null!, null!, null!,
            new ResultHubProxy<IVpnConnectionHub, IEmptyHubClient>(
                new TypedHubProxy<IVpnConnectionHub, IEmptyHubClient>(vpnConnectionHub)),
            null!, null!, null!, null!, null!, null!, null!);
}

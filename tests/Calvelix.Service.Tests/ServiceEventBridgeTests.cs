using System.Text.Json;
using Calvelix.Messaging;
using Calvelix.Service.Application;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Messaging;
using Calvelix.ServiceContracts.Diagnostics.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Xunit;
using Contract = Calvelix.ServiceContracts;

namespace Calvelix.Service.Tests;

/// <summary>
/// Service events on their way to the app: the mapper HubClientDispatcher picks by the event's
/// type, out of the mappers the registered provider finds, then the hub's JSON and back, as the
/// app's message bridge client reads it.
/// </summary>
public class ServiceEventBridgeTests
{
    [Fact]
    public void Pause_state_countdown_and_error_reach_the_app_as_the_pause_events_it_handles()
    {
        var state = Assert.IsType<PauseStateChanged>(SendToApp(new VpnConnectionPauseStateChanged { ConnectionId = Guid.NewGuid(), NewState = PauseStates.Paused }));
        var countdown = Assert.IsType<PauseVpnCountdownUpdated>(SendToApp(new VpnConnectionPauseCountdownChanged { ConnectionId = Guid.NewGuid(), RemainingTime = TimeSpan.FromSeconds(90) }));
        var error = Assert.IsType<PauseVpnErrorOccurred>(SendToApp(new VpnConnectionPauseErrorOccured { ErrorMessage = "tunnel busy" }));

        Assert.Equal(PauseStates.Paused, state.State);
        // The 90-second TimeSpan must arrive as whole seconds.
        Assert.Equal(90, countdown.CountdownInSeconds);
        Assert.Equal("tunnel busy", error.ErrorMessage);
    }

    [Fact]
    public void External_login_request_reaches_the_app_with_the_sign_in_address()
    {
        var request = Assert.IsType<Contract.Authentication.Events.ExternalLoginRequested>(
            SendToApp(new ExternalLoginRequested { RequestUri = "https://accounts.example.test/auth?state=s1" }));

        Assert.Equal("https://accounts.example.test/auth?state=s1", request.RequestUri);
    }

    [Fact]
    public void Diagnostics_failure_from_a_thrown_exception_reaches_the_app()
    {
        // The exception is thrown and caught so it carries a stack trace, as a real failure would.
        DiagnosticsCollectionFailed failed;
        try
        {
            throw new IOException("upload refused");
        }
        catch (IOException e)
        {
            failed = new DiagnosticsCollectionFailed { Exception = e };
        }

        Assert.IsType<DiagnosticsCollectionFailed>(SendToApp(failed));
    }

    private static object SendToApp(IEvent serviceEvent)
    {
        // Keyed by source type. ToDictionary throws on a duplicate key, so two mappers for one
        // event type fail every test here.
        var mappers = new VpnAssemblyEventMapperProvider(typeof(ContainerProvider).Assembly).GetMappers().ToDictionary(m => m.MapFrom);
        // An event type with no mapper throws KeyNotFoundException here.
        var external = mappers[serviceEvent.GetType()].Map(serviceEvent);
        // Serialized by runtime type with web defaults (camelCase names), because the declared
        // type is object.
        var json = JsonSerializer.SerializeToElement(external, external.GetType(), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        // Read back case-insensitively, into the type resolved from its assembly-qualified name.
        return JsonSerializer.Deserialize(json, Type.GetType(external.GetType().AssemblyQualifiedName!)!, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;
    }
}

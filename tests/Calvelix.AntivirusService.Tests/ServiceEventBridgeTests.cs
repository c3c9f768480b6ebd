using System.Text.Json;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models;
using Calvelix.AntivirusService.Messaging;
using Calvelix.Messaging;
using Calvelix.Utilities.SystemProcesses;
using Xunit;
using Contract = Calvelix.AntivirusService.Contracts;

namespace Calvelix.AntivirusService.Tests;

/// <summary>
/// Service events on their way to the app: the mapper MessageBridgeDispatcher picks by the event's
/// type, out of the mappers found in the assembly the container registration names, then the hub's
/// JSON and back, as the app's antivirus message bridge client reads it.
/// </summary>
public class ServiceEventBridgeTests
{
    [Fact]
    public void Webcam_access_request_and_its_outcome_reach_the_app_prompt()
    {
        // Each contract type is matched exactly, so a mapper that returns another type fails here
        // before any field is compared.
        var requested = Assert.IsType<Contract.WebcamProtection.Events.WebcamAccessRequested>(SendToApp(new WebcamAccessRequested
        {
            AppName = "Meet", AppPath = @"C:\Apps\meet.exe", CommandLine = "meet.exe --call", IsAppUnknown = true
        }));
        var approved = Assert.IsType<Contract.WebcamProtection.Events.WebcamAccessApproved>(SendToApp(new WebcamAccessApproved(@"C:\Apps\meet.exe")));
        Assert.IsType<Contract.WebcamProtection.Events.WebcamAccessRequestCancelled>(SendToApp(new WebcamAccessRequestCancelled()));

        Assert.Equal(("Meet", @"C:\Apps\meet.exe", true), (requested.AppName, requested.AppPath, requested.IsAppUnknown));
        Assert.Equal(@"C:\Apps\meet.exe", approved.AppPath);
    }

    [Fact]
    public void Webcam_protection_state_setup_and_feature_switch_reach_the_app()
    {
        var state = Assert.IsType<Contract.WebcamProtection.Events.WebcamProtectionStateChanged>(SendToApp(new WebcamProtectionStateChanged
        {
            IsOn = true, StatusChangeReason = Contract.Common.Models.ProtectionStatusChangeReason.UserIntent
        }));
        // StatusUpdateResult.FailedExpiredSubscription must come back as
        // StateChangeFailReason.ExpiredSubscription, and the first constructor argument as
        // IsOnNow.
        var failed = Assert.IsType<Contract.WebcamProtection.Events.WebcamProtectionStateChangeFailed>(
            SendToApp(new WebcamProtectionStateChangeFailed(false, StatusUpdateResult.FailedExpiredSubscription)));
        // The third argument surfaces as HasWebcamDevices. Of each ProcessDetails, only ProcessId
        // and AppPath are checked.
        var installed = Assert.IsType<Contract.WebcamProtection.Events.WebcamProtectionInstallationFinished>(SendToApp(
            new WebcamProtectionInstallationFinished(WebcamProtectionStatus.ReadyToBeUsed, WebcamProtectionInstallationFailureReason.None, true,
                Array.Empty<AntivirusProduct>(), new[] { new ProcessDetails(42, @"C:\Apps\meet.exe", "meet.exe") })));
        Assert.IsType<Contract.WebcamProtection.Events.WebcamProtectionFeatureEnabled>(SendToApp(new WebcamProtectionFeatureEnabled()));
        Assert.IsType<Contract.WebcamProtection.Events.WebcamProtectionFeatureDisabled>(SendToApp(new WebcamProtectionFeatureDisabled()));

        Assert.True(state.IsOn);
        Assert.Equal((false, StateChangeFailReason.ExpiredSubscription), (failed.IsOnNow, failed.Reason));
        Assert.Equal((WebcamProtectionStatus.ReadyToBeUsed, true), (installed.Status, installed.HasWebcamDevices));
        var process = Assert.Single(installed.ProcessesUsingWebcam);
        Assert.Equal((42, @"C:\Apps\meet.exe"), (process.ProcessId, process.AppPath));
    }

    [Fact]
    public void Engine_connection_failure_reaches_the_app()
    {
        Assert.IsType<Contract.Shared.Events.AntivirusEngineConnectionFailed>(SendToApp(new AntivirusEngineConnectionFailed()));
    }

    private static object SendToApp(IEvent serviceEvent)
    {
        // ToDictionary throws on a duplicate MapFrom, so two mappers for one event type break
        // every test here. The lookup below uses the exact runtime type with no fallback to a base
        // type, and throws KeyNotFoundException when no mapper exists.
        var mappers = new AssemblyEventMapperProvider(typeof(RealtimeProtectionChangedMapper).Assembly).GetMappers().ToDictionary(m => m.MapFrom);
        var external = mappers[serviceEvent.GetType()].Map(serviceEvent);
        // Written with the Web defaults, so property names come out camelCase.
        var json = JsonSerializer.SerializeToElement(external, external.GetType(), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        // The type is resolved again by its assembly-qualified name. Case-insensitive reading
        // binds the camelCase names back to the PascalCase properties.
        return JsonSerializer.Deserialize(json, Type.GetType(external.GetType().AssemblyQualifiedName!)!, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;
    }
}

using TelleRen.DeviceCommunication.Webcam.Driver;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Driver.Readers;
using TelleRen.DeviceCommunication.Webcam.Driver.Writers;
using Xunit;

namespace TelleRen.DeviceCommunication.Webcam.Tests;

/// <summary>
/// The list posted to the driver and the list read back share one layout.
/// </summary>
public class RequestListTests
{
    [Fact]
    public void WrittenList_ReadsBackGroupedByDevice()
    {
        // Device 7 appears twice with device 8 between them, so the read order shows the grouping.
        var requests = new[]
        {
            new WebcamRequest(1, 7, null, 100, EValvotorAccessStatus.AccessWaiting),
            new WebcamRequest(2, 8, null, 200, EValvotorAccessStatus.AccessAllowed),
            new WebcamRequest(3, 7, null, 300, EValvotorAccessStatus.AccessBlocked),
        };

        using var pointer = ProcessWebcamRequestWriter.Write(requests);
        var read = ProcessWebcamRequestReader.Read(pointer);

        // The size in the header must cover the whole buffer.
        Assert.Equal(pointer.GetValue<ValvotorControlListHeader>().ListSizeBytes, pointer.Size);
        // Records come back grouped by device, and within a device in the order they were written.
        Assert.Equal(new[]
        {
            (1UL, 7UL, 100, EValvotorAccessStatus.AccessWaiting),
            (3UL, 7UL, 300, EValvotorAccessStatus.AccessBlocked),
            (2UL, 8UL, 200, EValvotorAccessStatus.AccessAllowed),
        }, read);
    }

    [Fact]
    public void ListWithAMisplacedRecord_IsRefused()
    {
        // Retyping the header to access info leaves this request record out of place for that
        // type, so reading must throw instead of reinterpreting it.
        using var pointer = ProcessWebcamRequestWriter.Write([new WebcamRequest(1, 7, null, 100, EValvotorAccessStatus.AccessNew)]);
        var header = pointer.GetValue<ValvotorControlListHeader>();
        header.Type = EValvotorControlListType.TypeAccessInfo;
        pointer.Write(header);

        Assert.Throws<RequestReadException>(() => ProcessWebcamRequestReader.Read(pointer));
    }
}

/*
 * Converts the internal FileScanned event into the contracts type of the same name by copying
 * FileName and Number unchanged. The two types differ only by namespace, which is why the full
 * Contracts path is written out.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class FileScannedMapper : EventMapper<FileScanned, Contracts.Scanning.Events.FileScanned>
{
    protected override Contracts.Scanning.Events.FileScanned MapInternal(FileScanned @event)
    {
        return new Contracts.Scanning.Events.FileScanned
        {
            FileName = @event.FileName,
            Number = @event.Number
        };
    }
}

/*
 * Copies each of the six fields of an internal FileBlocked event into a new contract FileBlocked
 * message, building its outgoing form without changing any value.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

internal class FileBlockedMapper : Messaging.EventMapper<FileBlocked, Contracts.NetProtection.Events.FileBlocked>
{
    protected override Contracts.NetProtection.Events.FileBlocked MapInternal(FileBlocked @event) =>
        new()
        {
            Url = @event.Url,
            FileSize = @event.FileSize,
            DetectionName = @event.DetectionName,
            ContentType = @event.ContentType,
            ProcessId = @event.ProcessId,
            ProcessPath = @event.ProcessPath
        };
}

/*
 * Contract that exposes one event whose payload is typed only as object.
 */
using System;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IAntivirusMessageBridgeClient
    {
        event EventHandler<object> MessagePublished;
    }
}

/*
 * Contract exposing a single event whose payloads are typed only as object.
 */
using System;

namespace Calvelix.Infrastructure.ApplicationCommunication.Clients;

public interface IVpnMessageBridgeClient
{
    event EventHandler<object> MessagePublished;
}

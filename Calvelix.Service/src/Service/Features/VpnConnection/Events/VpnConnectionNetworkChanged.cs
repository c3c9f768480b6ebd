/*
 * Payload-free IEvent record; all instances compare equal under record value equality.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Events;

public record VpnConnectionNetworkChanged : IEvent;

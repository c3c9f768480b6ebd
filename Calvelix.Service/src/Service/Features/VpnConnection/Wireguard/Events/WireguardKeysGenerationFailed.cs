/*
 * Data-less event signalling that WireGuard key generation failed.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Events;

public record WireguardKeysGenerationFailed : IEvent;

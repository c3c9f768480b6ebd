/*
 * Passes OpenVPN error events through unchanged, so the input and output message are the same
 * object.
 */
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;

namespace Calvelix.Service.Messaging.Mappers;

public class OpenVpnErrorOccurredMapper : VpnEventMapper<OpenVpnErrorOccurredArgs, OpenVpnErrorOccurredArgs>
{
    protected override OpenVpnErrorOccurredArgs MapInternal(OpenVpnErrorOccurredArgs @event) => @event;
}

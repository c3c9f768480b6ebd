/*
 * Holds the connection identifier fixed at construction for one VPN session.
 */
using System;

namespace Calvelix.Domain.VPN.Session;


public class VpnSession : IVpnSession
{
	public VpnSession(Guid connectionId)
	{
		this.ConnectionId = connectionId;
	}


	public Guid ConnectionId { get; }
}

/*
 * Immutable event record that reports a dedicated IP status change along with its token, an
 * optional ID and an optional exception. The parameterless constructor needs all four required
 * members set in an initializer, while the protected copy constructor copies them for `with`
 * expressions.
 */
using Calvelix.Domain.DedicatedIp;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Locations.Events
{
	public record DedicatedIpStatusChanged
	{
		[SetsRequiredMembers]
		protected DedicatedIpStatusChanged(DedicatedIpStatusChanged original)
		{
			Status = original.Status;
			Token = original.Token;
			DedicatedIpId = original.DedicatedIpId;
			Exception = original.Exception;
		}

		public DedicatedIpStatusChanged()
		{
		}

		public required DedicatedIpStatuses Status { get; init; }

		public required string Token { get; init; }

		public required int? DedicatedIpId { get; init; }

		public required Exception? Exception { get; init; }
	}
}

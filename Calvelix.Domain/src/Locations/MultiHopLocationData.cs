/*
 * Immutable record that links an entry location ID and an exit location ID under its own ID, plus
 * the entry's optimal type. All four members are required, and the protected copy constructor
 * copies them for `with` expressions.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Locations
{
	public record MultiHopLocationData
	{
		[SetsRequiredMembers]
		protected MultiHopLocationData(MultiHopLocationData original)
		{
			Id = original.Id;
			EntryLocationId = original.EntryLocationId;
			ExitLocationId = original.ExitLocationId;
			EntryLocationType = original.EntryLocationType;
		}

		public MultiHopLocationData()
		{
		}

		public required System.Guid Id { get; init; }

		public required System.Guid EntryLocationId { get; init; }

		public required System.Guid ExitLocationId { get; init; }

		public required OptimalLocationType EntryLocationType { get; init; }
	}
}

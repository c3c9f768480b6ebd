/*
 * Equates process records by path, ignoring letter case, with a hash consistent for such matches.
 */
using System;
using System.Collections.Generic;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.AntivirusService.WebcamProtection.Comparers
{
	public class ProcessDetailsByPathComparer : IEqualityComparer<ProcessDetails>
	{
		public bool Equals(ProcessDetails x, ProcessDetails y)
		{
			if (ReferenceEquals(x, y)) return true;

			if (x == null)
			{
				return false;
			}

			if (y == null)
			{
				return false;
			}

			return string.Equals(x.Path, y.Path, StringComparison.InvariantCultureIgnoreCase);
		}

		public int GetHashCode(ProcessDetails obj)
		{
			// Lowercasing gives C:\App.exe and c:\app.exe one hash, as Equals requires.
			return obj.Path.ToLower().GetHashCode();
		}
	}
}

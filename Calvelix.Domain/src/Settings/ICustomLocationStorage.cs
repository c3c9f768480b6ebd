/*
 * Declares listing, getting, saving and deleting CustomLocationMetadata, with single-item get and
 * delete keyed by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.CustomLocation;

namespace Calvelix.Domain.Settings
{
	public interface ICustomLocationStorage
	{
		Task<List<CustomLocationMetadata>> GetCustomLocations();
		Task DeleteCustomLocation(Guid id);
		Task SaveCustomLocation(CustomLocationMetadata locationMetadata);
		Task<CustomLocationMetadata> GetCustomLocation(Guid id);
	}
}

/*
 * Contract for asynchronously listing user apps or looking up one app by its path.
 */
using Calvelix.Utilities.Windows.UserApps.Models;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.UserApps
{
	public interface IUserAppsProvider
	{
		Task<UserApp[]> GetApps();
		Task<UserApp> GetAppByPath(string appPath);
	}
}

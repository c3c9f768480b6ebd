/*
 * Implements IAdminRights by reporting success at once, without starting any process or prompt.
 */
using System.Threading.Tasks;

namespace Calvelix.Application.AdminRightsPrompt
{
    public class FakeAdminRights : IAdminRights
    {
        public Task<bool> Grant()
        {
            return Task.FromResult(true);
        }
    }
}

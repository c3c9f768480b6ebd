/*
 * Lists, restores and deletes quarantined items through a connected IQuarantine client obtained at
 * construction. Each operation runs as a lambda passed to Using.
 */
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.EndPointProtection.Connection;
using System.Collections.Generic;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class QuarantineEppClient : IQuarantineClient
    {
        private readonly ConnectedClient<IQuarantine> con;

        public QuarantineEppClient(IConnectedClientProvider connectedClientProvider)
        {
            con = connectedClientProvider.ForQuarantine();
        }

        public async Task<List<QuarantineItem>> GetItems()
        {
            // A null list from the service becomes an empty list, so callers can enumerate the
            // result without checking for null.
            return (await con.Using(x => (x.GetItems() ?? new List<QuarantineItem>())));
            
        }

        public async Task Restore(string item, bool addToExclusionList)
        {
            await con.Using(x => x.RestoreFromQuarantine(item, addToExclusionList));
        }

        public async Task Remove(string item)
        {
            await con.Using(x => x.DeleteFromQuarantine(item));
        }
    }
}

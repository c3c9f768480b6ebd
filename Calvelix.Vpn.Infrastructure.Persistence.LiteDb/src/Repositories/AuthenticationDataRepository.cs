/*
 * Keeps one authentication record with an auth token and a renew token in a LiteDB collection,
 * always under id 1, so the collection holds at most one document. Writes replace the record
 * whole, reads return the record or one of its tokens, and the delete removes it. Every call runs
 * under the shared lock in the base class.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;
using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class AuthenticationDataRepository : RepositoryBase<AuthenticationData>, IAuthenticationDataRepository
    {
        private const string AuthenticationDataCollection = "AuthenticationData";
        private const int ConstantId = 1;

        public AuthenticationDataRepository(ILiteDatabase database) : base(database, AuthenticationDataCollection)
        {
        }

        public async Task UpdateTokens(string authToken, string renewToken)
        {
            // Both tokens are written together, so a call that only means to change the auth token
            // still overwrites the stored renew token with whatever is passed.
            await Execute(c => c.Upsert(ConstantId, new AuthenticationData
            {
                AuthToken = authToken,
                RenewToken = renewToken
            }));
        }

        public async Task<AuthenticationData> GetAuthData()
        {
            return await Query(c => c.FindById(ConstantId));
        }

        public async Task<string?> GetAuthToken()
        {
            // The null-conditional access gives null when no record is stored, either before the
            // first UpdateTokens or after DeleteAuthData; the same holds for the renew token
            // below.
            return await Query(c => c.FindById(ConstantId)?.AuthToken);
        }

        public async Task<string?> GetRenewToken()
        {
            return await Query(c => c.FindById(ConstantId)?.RenewToken);
        }

        public async Task DeleteAuthData()
        {
            await Execute(c => c.Delete(ConstantId));
        }
    }
}

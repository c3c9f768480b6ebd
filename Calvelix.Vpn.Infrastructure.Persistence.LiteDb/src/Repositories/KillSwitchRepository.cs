/*
 * Stores the kill switch settings as one document under id 1. Reads and updates never see a
 * missing record, because they start from a default with both the kill switch and the strict kill
 * switch off when nothing is stored. Updates take a function from the current settings to the new
 * settings, and its result is written back.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch;
using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class KillSwitchRepository : RepositoryBase<KillSwitchSettings>, IKillSwitchRepository
    {
        private const string KillSwitchSettingsCollection = "KillSwitchSettings";

        private const int ConstantId = 1;

        public KillSwitchRepository(ILiteDatabase database)
            : base(database, KillSwitchSettingsCollection)
        {
        }

        public async Task<bool> IsEmpty()
        {
            // True until the first update writes a document. GetKillSwitchSettings cannot show
            // this difference, because it returns the defaults instead of null.
            return await Query(collection => collection.Count() == 0);
        }

        public async Task<KillSwitchSettings> GetKillSwitchSettings()
        {
            return await Query(Get);
        }

        public async Task UpdateKillSwitchSettings(Func<KillSwitchSettings, KillSwitchSettings> update)
        {
            await Execute(collection =>
            {
                var settings = Get(collection);
                // The read and the write happen in one locked call, so no other repository call
                // can write between them. Example: on an empty collection, an update that sets
                // IsKillSwitchEnabled to true stores enabled true and strict false.
                collection.Upsert(ConstantId, update(settings));
            });
        }

        private static KillSwitchSettings Get(ILiteCollection<KillSwitchSettings> collection)
        {
            var settings = collection.FindById(ConstantId);
            if (settings == null)
            {
                settings = new KillSwitchSettings
                {
                    IsKillSwitchEnabled = false,
                    IsStrictKillSwitchEnabled = false
                };
            }

            return settings;
        }
    }
}

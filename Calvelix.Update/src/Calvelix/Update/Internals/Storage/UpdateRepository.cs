using System.Collections.Generic;
using Calvelix.Update.Internals.Utility;

namespace Calvelix.Update.Internals.Storage
{
    internal class UpdateRepository : IUpdateRepository
    {
        private readonly UpdatesStore _store;

        public UpdateRepository(UpdatesStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Every call reads the whole file again, and it returns null when nothing matches.
        /// </summary>
        public StoredUpdate Get(string channel) => _store.Load().Find(u => u.Channel.EqualsIgnoringCase(channel));

        public IList<StoredUpdate> GetAll() => _store.Load();

        /// <summary>
        /// One update per channel: a new one replaces the channel's earlier one.
        /// </summary>
        public void Save(StoredUpdate update)
        {
            var updates = _store.Load();
            updates.RemoveAll(u => u.Channel.EqualsIgnoringCase(update.Channel));
            updates.Add(update);
            _store.Save(updates);
        }

        public void Remove(StoredUpdate update)
        {
            var updates = _store.Load();
            // Both the channel and the version must match, so a newer update saved for the channel
            // since then is kept.
            updates.RemoveAll(u => u.Channel.EqualsIgnoringCase(update.Channel) && u.Version == update.Version);
            _store.Save(updates);
        }
    }
}

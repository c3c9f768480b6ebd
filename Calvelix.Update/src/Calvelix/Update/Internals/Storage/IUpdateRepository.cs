using System.Collections.Generic;

namespace Calvelix.Update.Internals.Storage
{
    internal interface IUpdateRepository
    {
        /// <summary>
        /// Returns null when the channel has nothing stored, and channels match regardless of case.
        /// </summary>
        StoredUpdate Get(string channel);

        IList<StoredUpdate> GetAll();

        void Save(StoredUpdate update);

        void Remove(StoredUpdate update);
    }
}

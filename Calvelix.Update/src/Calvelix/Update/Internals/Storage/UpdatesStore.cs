using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.Json;

namespace Calvelix.Update.Internals.Storage
{
    /// <summary>
    /// Keeps the stored updates as one JSON file in isolated storage.
    /// </summary>
    internal class UpdatesStore
    {
        private const string FileName = "updates.json";
        private readonly Func<IsolatedStorageFile> _isoStoreFactory;

        public UpdatesStore(Func<IsolatedStorageFile> isoStoreFactory)
        {
            _isoStoreFactory = isoStoreFactory;
        }

        public List<StoredUpdate> Load()
        {
            // A fresh store is opened per call and disposed after each load or save.
            using (var store = _isoStoreFactory())
            {
                // A missing file means nothing has been stored yet.
                if (!store.FileExists(FileName))
                {
                    return new List<StoredUpdate>();
                }

                using (var stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                {
                    // A JSON null gives an empty list instead of null.
                    return JsonSerializer.Deserialize<List<StoredUpdate>>(stream) ?? new List<StoredUpdate>();
                }
            }
        }

        public void Save(List<StoredUpdate> updates)
        {
            using (var store = _isoStoreFactory())
            using (var stream = store.OpenFile(FileName, FileMode.Create, FileAccess.Write))
            {
                JsonSerializer.Serialize(stream, updates);
            }
        }
    }
}

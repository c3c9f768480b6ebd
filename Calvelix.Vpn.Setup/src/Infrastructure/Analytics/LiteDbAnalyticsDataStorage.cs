/*
 * Stores analytics DTOs in a LiteDB collection named "Items". Reads, inserts and clears run
 * through the base class's SafelyExecuteDbOperation, while GetCount queries the collection
 * directly.
 */
using System;
using System.Linq;
using LiteDB;
using Calvelix.Infrastructure.Storage;

namespace Calvelix.Infrastructure.Analytics
{
    public class LiteDbAnalyticsDataStorage : LiteDbStorageBase, IAnalyticsDataStorage
    {
        private LiteDatabase _db;

        /// <summary>
        /// The mapping is registered once on the global mapper before the type is first used. The
        /// id is generated automatically and Data maps to the "Data" field.
        /// </summary>
        static LiteDbAnalyticsDataStorage()
        {
            BsonMapper.Global.Entity<AnalyticsDataDto>()
                .Id(x => x.Id, true)
                .Field(x => x.Data, "Data");
        }

        public AnalyticsDataDto[] GetAll()
        {
            // The result stays an empty array unless the lambda finishes assigning the query
            // result.
            AnalyticsDataDto[] result = Array.Empty<AnalyticsDataDto>();

            SafelyExecuteDbOperation(() =>
            {
                result = Collection.FindAll().ToArray();
            });

            return result;
        }

        public void Add(AnalyticsDataDto analyticsData)
        {
            SafelyExecuteDbOperation(() => Collection.Insert(analyticsData));
        }

        public void DeleteAll()
        {
            SafelyExecuteDbOperation(ClearStorage);
        }

        public int GetCount()
        {
            return Collection.Count();
        }

        /// <summary>
        /// The collection is fetched on every access, and new documents get ObjectId ids.
        /// </summary>
        private ILiteCollection<AnalyticsDataDto> Collection => _db.GetCollection<AnalyticsDataDto>("Items", BsonAutoId.ObjectId);

        private void ClearStorage()
        {
            Collection.DeleteAll();
        }
    }
}

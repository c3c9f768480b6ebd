/*
 * Stores original and quarantine paths of quarantined files in a LiteDB file under the common
 * application data folder. Every method opens the database, works on the "quarantinedFiles"
 * collection and disposes the connection before returning, so no connection is kept between calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using LiteDB;

namespace Calvelix.AntivirusLibrary.Quarantine
{
    public class QuarantineDatabase
    {
        private readonly string databaseLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix", "quarantine", "database.db");
        public void Save(string file, string quarantineDestination)
        {
            using (var db = new LiteDatabase(databaseLocation))
            {
                var quarantineRecords = GetQuarantineCollection(db);
                // Makes sure QuarantinePath is indexed, because the lookup and delete methods
                // search by it.
                quarantineRecords.EnsureIndex(qRecord => qRecord.QuarantinePath);
                // Inserts without checking for an existing record, so the same paths can be stored
                // more than once.
                quarantineRecords.Insert(new QuarantinedFile { OriginalPath = file, QuarantinePath = quarantineDestination });
            }
        }

        public void DeleteQuarantineEntry(string quarantineEntry)
        {
            using (var db = new LiteDatabase(databaseLocation))
            {
                var quarantineRecords = GetQuarantineCollection(db);
                // Removes every record with that quarantine path, including duplicates.
                quarantineRecords.DeleteMany(qRecord => qRecord.QuarantinePath == quarantineEntry);
            }
        }

        public QuarantinedFile GetQuarantineEntry(string quarantinedFile)
        {
            using (var db = new LiteDatabase(databaseLocation))
            {
                var quarantineRecords = GetQuarantineCollection(db);
                // Returns the first match, or null when no record has that quarantine path.
                return quarantineRecords.FindOne(qRecord => qRecord.QuarantinePath == quarantinedFile);
            }
        }

        public IEnumerable<QuarantinedFile> GetAllQuarantineEntries()
        {
            using (var db = new LiteDatabase(databaseLocation))
            {
                // ToList reads all records before the database is disposed, because FindAll is
                // evaluated lazily.
                return GetQuarantineCollection(db).FindAll().ToList();
            }
        }

        private ILiteCollection<QuarantinedFile> GetQuarantineCollection(ILiteDatabase db) => db.GetCollection<QuarantinedFile>("quarantinedFiles", BsonAutoId.ObjectId);
    }
}

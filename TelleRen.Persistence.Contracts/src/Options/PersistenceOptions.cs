/*
 * Holds the database path given at construction, which cannot change afterward.
 */
namespace TelleRen.Persistence.Contracts.Options
{
    public class PersistenceOptions
    {
        public PersistenceOptions(string pathToDb)
        {
            PathToDb = pathToDb;
        }

        public string PathToDb { get; }
    }
}

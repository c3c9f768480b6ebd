/*
 * Keeps the current set of experiments in LiteDB. Experiments are read one at a time by name and
 * always replaced as a complete set.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class ExperimentRepository : RepositoryBase<Experiment>, IExperimentRepository
    {
        private const string ExperimentCollection = "Experiment";
        
        /// <summary>
        /// A static constructor runs once, before the type is first used, so the experiment model
        /// configuration is in place before any repository instance touches the collection.
        /// </summary>
        static ExperimentRepository()
        {
            ExperimentConfigurator.ConfigureExperimentModels();
        }

        public ExperimentRepository(ILiteDatabase database) : base(database, ExperimentCollection)
        {
        }

        public async Task<Experiment> GetExperiment(string experimentName)
        {
            return await Query(c => c.FindById(experimentName));
        }

        public async Task UpdateExperiments(Experiment[] experiments)
        {
            // The delete and the insert run in one transaction. If InsertBulk throws, the rollback
            // restores the previous experiments instead of leaving the collection empty. An empty
            // array leaves the collection empty.
            await ExecuteInTransaction(c =>
            {
                c.DeleteMany(e => true);
                c.InsertBulk(experiments);
            });
        }
    }
}

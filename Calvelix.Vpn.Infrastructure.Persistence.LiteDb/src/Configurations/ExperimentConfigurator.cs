/*
 * Makes Experiment's Name its document id on LiteDB's global mapper, shared by every database
 * using that mapper.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

public static class ExperimentConfigurator
{
    public static void ConfigureExperimentModels()
    {
        BsonMapper.Global.Entity<Experiment>()
            .Id(x => x.Name, true);
    }
}

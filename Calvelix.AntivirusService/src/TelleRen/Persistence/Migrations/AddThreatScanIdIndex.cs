/*
 * Version 4 adds an ascending, non-clustered index on the threats table's scan id column, which
 * the initial schema left unindexed, and rollback drops that index by the same name.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations
{
    [Migration(4)]
    public class AddThreatScanIdIndex : Migration
    {
        public override void Up()
        {
            Create.Index(CreatedIndexes.Threats.ThreatScanIdIndex)
                .OnTable(Tables.Threats)
                .OnColumn(Columns.Threats.ThreatScanId)
                .Ascending()
                .WithOptions()
                .NonClustered();
        }

        public override void Down()
        {
            Delete.Index(CreatedIndexes.Threats.ThreatScanIdIndex).OnTable(Tables.Threats);
        }
    }
}

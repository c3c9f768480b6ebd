/*
 * Version 4 adds an ascending, non-clustered index on Threat.ScanId to speed up finding the
 * threats of a scan; Down deletes the index by the same name.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(4, TransactionBehavior.Default)]
public class AddThreatScanIdIndex : Migration
{
    public override void Up()
    {
        Create.Index("Threat_ScanId_NonClusteredIndex")
            .OnTable("Threat")
            .OnColumn("ScanId").Ascending()
            .WithOptions().NonClustered();
    }

    public override void Down()
    {
        Delete.Index("Threat_ScanId_NonClusteredIndex")
            .OnTable("Threat");
    }
}

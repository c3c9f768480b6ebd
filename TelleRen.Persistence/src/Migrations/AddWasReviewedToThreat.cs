/*
 * Adds WasReviewed to Threat as migration 17; the false default marks every existing threat as not
 * reviewed.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(17)] // 2025_05_23_001
public class AddWasReviewedToThreat : Migration
{
    public override void Up()
    {
        Alter.Table("Threat")
            .AddColumn("WasReviewed")
            .AsBoolean()
            .WithDefaultValue(false);
    }

    public override void Down()
    {
        Delete.Column("WasReviewed").FromTable("Threat");
    }
}

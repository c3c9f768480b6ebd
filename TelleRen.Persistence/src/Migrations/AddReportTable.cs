/*
 * Creates the Report table as migration 16, storing a ReportJson string of up to 8000 characters
 * under a unique Name key.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(16)] // 2025_05_15_001
public class AddReportTable : Migration
{
    public override void Up()
    {
        Create.Table("Report")
            .WithColumn("Name").AsString().PrimaryKey()
            .WithColumn("ReportJson").AsString(8000);
    }

    public override void Down()
    {
        Delete.Table("Report");
    }
}

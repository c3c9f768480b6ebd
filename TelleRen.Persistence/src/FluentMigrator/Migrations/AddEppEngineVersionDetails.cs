/*
 * Version 34 creates EppEngineVersionDetails with nullable string columns for the engine, Epp and
 * Vdf versions plus a nullable last report time, so a row can be stored before every value is
 * known. Down drops the whole table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(34)]
    public class AddEppEngineVersionDetails : Migration
    {
        public override void Up()
        {
            Create.Table("EppEngineVersionDetails")
                  .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                  .WithColumn("EngineVersion").AsString().Nullable()
                  .WithColumn("EppVersion").AsString().Nullable()
                  .WithColumn("VdfVersion").AsString().Nullable()
                  .WithColumn("LastReportTime").AsDateTime().Nullable();
        }

        public override void Down()
        {
            Delete.Table("EppEngineVersionDetails");
        }
    }
}

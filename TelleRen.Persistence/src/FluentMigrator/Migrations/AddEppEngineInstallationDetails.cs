/*
 * Version 35 creates EppEngineInstallationDetails, recording an installation exit code and a
 * finish time per row; both columns are declared without Nullable(), unlike those of version 34.
 * Down drops the table.
 */
using FluentMigrator;

namespace TelleRen.Persistence.FluentMigrator.Migrations
{
    [Migration(35)]
    public class AddEppEngineInstallationDetails : Migration
    {
        public override void Up()
        {
            Create.Table("EppEngineInstallationDetails")
                  .WithColumn("Id").AsInt32().PrimaryKey().Identity()
                  .WithColumn("InstallationExitCode").AsInt32()
                  .WithColumn("FinishedAt").AsDateTime();
        }

        public override void Down()
        {
            Delete.Table("EppEngineInstallationDetails");
        }
    }
}

/*
 * Adds IsRootCertificateApproved to AntivirusSettings as migration 23; the false default means
 * existing rows read as not approved until set.
 */
using FluentMigrator;

namespace TelleRen.Persistence.Migrations;

[Migration(23)] // 2025_09_05_001
public class AddIsRootCertificateApproved : Migration
{
    public override void Up()
    {
        Alter.Table("AntivirusSettings")
            .AddColumn("IsRootCertificateApproved")
            .AsBoolean()
            .WithDefaultValue(false);
    }

    public override void Down()
    {
        Delete.Column("IsRootCertificateApproved").FromTable("AntivirusSettings");
    }
}

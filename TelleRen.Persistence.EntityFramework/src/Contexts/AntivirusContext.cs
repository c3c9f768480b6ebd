/*
 * Maps the product's stored records onto a SQLite database through an Entity Framework Core
 * context. The constructor keeps the options. OnConfiguring later reads the database path from
 * them. OnModelCreating declares each entity's key and which properties are stored in converted
 * form. Callers reach the tables through GetDbSet, which only works for types registered in
 * OnModelCreating.
 */
using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Common;
using TelleRen.Persistence.Contracts.Exclusions;
using TelleRen.Persistence.Contracts.ExternalDevices;
using TelleRen.Persistence.Contracts.FeaturesAvailability;
using TelleRen.Persistence.Contracts.NetProtection;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using TelleRen.Persistence.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Scanning;
using TelleRen.Persistence.Contracts.ScheduledScans;
using TelleRen.Persistence.Contracts.Settings;
using TelleRen.Persistence.Contracts.WebcamProtection;
using TelleRen.Persistence.EntityFramework.Configurations;

namespace TelleRen.Persistence.EntityFramework.Contexts
{
    public class AntivirusContext : DbContext
    {
        private readonly PersistenceOptions _options;
        
        /// <summary>
        /// No DbContextOptions are passed to the base constructor, so the connection is set up only
        /// in OnConfiguring, from these options.
        /// </summary>
        public AntivirusContext(PersistenceOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// Thin wrapper over Set. Using it with a type not registered in OnModelCreating makes EF
        /// Core throw when that set is queried or saved.
        /// </summary>
        public DbSet<T> GetDbSet<T>() where T : class
        {
            return Set<T>();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The path is inserted unchanged into the connection string: a path of app.db gives
            // "Data Source=app.db;".
            optionsBuilder.UseSqlite($"Data Source={_options.PathToDb};");
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // global settings
            builder.Entity<AntivirusSettings>().HasKey(s => s.Id);
            // HasConversion<string> stores these values as text, so existing rows depend on the
            // values' string form rather than their numeric order.
            builder.Entity<AntivirusSettings>().Property(e => e.RealtimeProtectionStatus).HasConversion<string>();
            builder.Entity<AntivirusSettings>().Property(e => e.CurrentLicenseType).HasConversion<string>();


            // On-Demand scanning
            builder.Entity<Scan>().HasKey(s => s.Id);
            builder.Entity<Scan>().Property(e => e.Type).HasConversion<string>();


            // Detected threats
            builder.Entity<Threat>().HasKey(s => s.Id);
            builder.Entity<Threat>().Property(s => s.Status).HasConversion<string>();
            builder.Entity<Threat>().Property(s => s.ResolveAction).HasConversion<string>();


            // NetProtection
            builder.Entity<NetProtectionSettings>().HasKey(s => s.Id);
            builder.Entity<NetProtectionStatistics>().HasKey(s => s.Id);
            builder.Entity<WebExclusion>().HasKey(s => s.Id);
            // This property is converted through the AsJsonProperty extension from this project's
            // Configurations namespace, not through a string conversion like the others.
            builder.Entity<WebExclusion>().Property(e => e.Type).AsJsonProperty();


            // privacy
            builder.Entity<PrivacySettings>().HasKey(s => s.Id);


            // FeaturesAvailability
            builder.Entity<Feature>().HasKey(s => s.Name);


            // service settings
            builder.Entity<ServiceSettings>().HasKey(s => s.Id);



            builder.Entity<TrustedApp>().HasKey(s => s.Id);

            builder.Entity<Exclusion>().HasKey(s => s.FilePath);


            //scheduled scans
            builder.Entity<ScanSchedule>().HasKey(s => s.Id);
            builder.Entity<ScanSchedule>().Property(s => s.Type).HasConversion<string>();
            builder.Entity<ScheduledScansSettings>().HasKey(s => s.Id);


            //Product reporting
            builder.Entity<Models.Report>().HasKey(s => s.Name);


            // External device scan notifications
            builder.Entity<ExternalDeviceScanNotification>().HasKey(s => s.Id);
            builder.Entity<ExternalDeviceScanSettings>().HasKey(s => s.Id);

            builder.Entity<EppEngineVersionDetails>().HasKey(s => s.Id);
            builder.Entity<EppEngineInstallationDetails>().HasKey(s => s.Id);

            builder.Entity<Models.ProtectionHistoryItem>().HasKey(s => s.Id);
            builder.Entity<Models.ProtectionHistoryItem>().Property(s => s.Type).HasConversion<string>();

            // Analytics
            builder.Entity<AnalyticsDetails>().HasKey(s => s.Id);
        }
    }
}

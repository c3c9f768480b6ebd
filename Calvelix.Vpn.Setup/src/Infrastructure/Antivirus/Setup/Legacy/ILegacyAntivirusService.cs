/*
 * Declares two async bool queries: one about earlier antivirus use and one about rescheduling
 * scans.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup.Legacy
{
    public interface ILegacyAntivirusService
    {
        Task<bool> WasUsingAntivirusBefore();
        Task<bool> RequiresToRescheduleScans();
    }
}

/*
 * Severity passed across the native log interface; members keep their default values 0 to 2.
 */
namespace Calvelix.AntivirusLibrary.WindowsSecurity.Models
{
    public enum LogLevel
    {
        Debug,
        Info,
        Error
    }
}

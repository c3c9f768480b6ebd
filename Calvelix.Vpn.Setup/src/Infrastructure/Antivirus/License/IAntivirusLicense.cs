/*
 * Declares two async initialisation entry points, Initialize and ForceInitialize, and neither
 * returns a value.
 */
namespace Calvelix.Infrastructure.Antivirus.License
{
    public interface IAntivirusLicense
    {
        Task Initialize();

        Task ForceInitialize();
    }
}

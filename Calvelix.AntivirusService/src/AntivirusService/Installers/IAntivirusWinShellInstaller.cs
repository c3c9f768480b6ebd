/*
 * Installs the antivirus WinShell component asynchronously.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Installers
{
    public interface IAntivirusWinShellInstaller
    {
        Task Install();
    }
}

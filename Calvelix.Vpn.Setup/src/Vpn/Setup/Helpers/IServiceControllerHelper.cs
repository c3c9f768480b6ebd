/*
 * Runs a service-control command given as one string, such as "stop SharkDivert".
 */
namespace Calvelix.Vpn.Setup.Helpers;

public interface IServiceControllerHelper
{
    Task ExecuteServiceControllerCommand(string command);
}

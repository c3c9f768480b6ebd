/*
 * A single asynchronous operation that applies the blocking page configuration for network
 * protection.
 */
namespace TelleRen.Core.Contracts.NetProtection;

public interface INetProtectionBlockingPagesConfigurator
{
    Task ConfigureBlockingPages();
}

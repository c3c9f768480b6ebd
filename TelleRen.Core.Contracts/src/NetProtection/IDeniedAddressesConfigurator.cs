/*
 * Asynchronously adds, removes and lists domains on the denied address list.
 */
namespace TelleRen.Core.Contracts.NetProtection
{
    public interface IDeniedAddressesConfigurator
    {
        Task AddDeniedAddress(string domain);
        Task RemoveDeniedAddress(string domain);
        Task<List<string>> GetDeniedAddresses();
    }
}

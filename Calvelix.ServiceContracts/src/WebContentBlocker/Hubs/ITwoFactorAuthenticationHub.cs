/*
 * Declares three asynchronous operations: one starts two-factor authentication for a given
 * purpose, and two take a code to enable or disable it.
 */
using System.Threading.Tasks;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Hubs;

public interface ITwoFactorAuthenticationHub
{
    Task TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose);
    Task EnableTwoFactorAuthentication(string code);
    Task DisableTwoFactorAuthentication(string code);
}

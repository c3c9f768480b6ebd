/*
 * Reads user and request values from command-line arguments written as "--name=value". Each public
 * getter searches the current arguments again for its own name.
 */
namespace BrivaRia.Providers;

using System.Linq;
using Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;

public class CommandLineArgProvider : ICommandLineArgProvider
{
    private const string UserIdArgName = "--userId";
    private const string EmailArgName = "--email";
    private const string DataArgName = "--data";
    private const string DomainNameArgName = "--domainName";

    private readonly IEnvironment _environment;

    public CommandLineArgProvider(IEnvironment environment)
    {
        _environment = environment;
    }
    
    public UserDetails GetUserDetails()
    {
        return new UserDetails()
        {
            UserId = this.GetUserDetailProviderFromCmdArguments(UserIdArgName),
            Email = this.GetUserDetailProviderFromCmdArguments(EmailArgName)
        };
    }

    public string GetAdditionalData()
    {
        return this.GetUserDetailProviderFromCmdArguments(DataArgName);
    }

    public string GetAvailableDomain()
    {
        return this.GetUserDetailProviderFromCmdArguments(DomainNameArgName);
    }

    private string GetUserDetailProviderFromCmdArguments(string argumentName)
    {
        string[] args = _environment.GetCommandLineArgs();
        // The prefix check ignores case, so "--EMAIL=x" matches "--email", but a value given as a
        // separate argument, such as "--email x", never matches. FirstOrDefault returns null when
        // no argument matches, so the getters, including both UserDetails fields, can be null.
        return args
            .Where(a => a.StartsWith(argumentName + "=", System.StringComparison.OrdinalIgnoreCase))
            .Select(a => a.TrimStart(argumentName + "=", System.StringComparison.OrdinalIgnoreCase))
            .FirstOrDefault();
    }
}

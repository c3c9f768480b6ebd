/*
 * Immutable username and password pair; both values go through Guard.NotNull before assignment.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Authentication;

public record LoginCredentials
{
    public LoginCredentials(string username, string password)
    {
        Guard.NotNull(username, nameof(username));
        Guard.NotNull(password, nameof(password));
        
        Username = username;
        Password = password;
    }
    /// <summary>
    /// Record equality compares both strings by value.
    /// </summary>
    public string Username { get; }
    public string Password { get; }
}

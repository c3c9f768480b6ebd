/*
 * Immutable credential record that rejects empty values at construction and keeps the password out
 * of its text form.
 */
#region

using System.Text;
using Calvelix.Utilities;

#endregion

namespace Calvelix.Domain.Settings;

public record ServiceCredentials
{
    public ServiceCredentials(string username, string password)
    {
        Guard.NotEmpty(username, nameof(username));
        Guard.NotEmpty(password, nameof(password));

        Username = username;
        Password = password;
    }

    public string Username { get; init; }

    public string Password { get; init; }

    /// <summary>
    /// Replaces the record's default member printing, so ToString shows the username but only
    /// asterisks for the password.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Username = ");
        builder.Append(Username);
        builder.Append(", Password = ***");
        return true;
    }
}

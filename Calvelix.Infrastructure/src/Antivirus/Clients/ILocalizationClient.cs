/*
 * Tells the antivirus service which culture name, such as "en-US", to use.
 */
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface ILocalizationClient
{
    Task<Result> UpdateLanguage(string cultureName);
}

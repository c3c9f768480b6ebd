/*
 * Immutable record pairing a URL address string with a required port number.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Models
{
    public record UrlEndpoint
    {
        public required string UrlAddress { get; init; }
        public required int Port { get; init; }
    }
}

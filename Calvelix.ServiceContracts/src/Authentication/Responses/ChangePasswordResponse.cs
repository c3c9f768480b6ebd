/*
 * Result record pairing a required success flag with a required error text that may be null.
 */
namespace Calvelix.ServiceContracts.Authentication.Responses;

public record ChangePasswordResponse
{
    public required bool IsSuccess { get; init; }
    public required string? Error { get; init; }
}

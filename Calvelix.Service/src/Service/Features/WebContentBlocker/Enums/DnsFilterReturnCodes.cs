namespace Calvelix.Service.Features.WebContentBlocker.Enums;

/// <summary>
/// Return codes of the native DNS filter library's calls.
/// </summary>
public enum DnsFilterReturnCodes
{
  Success = 0,
  Failure = 1,
  ArgumentException = 2,
}

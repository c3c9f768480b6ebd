/*
 * Log levels run from Debug at 0 to Error at 3, so comparing the numbers ranks severity.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Enums;

public enum DnsFilterLogLevels
{
    Debug = 0,

    Info,

    Warning,

    Error    
}

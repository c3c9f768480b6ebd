/*
 * URL comparison outcomes; NoMatch is the zero default.
 */
namespace Calvelix.Utilities.Parsing;

public enum UrlMatchType
{
    NoMatch,
    ExactMatch,
    UrlMatch,
    DomainMatch,
}

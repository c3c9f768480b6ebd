/*
 * Options object carrying one integer setting: the limit of allowed proxy emails.
 */
namespace Calvelix.Domain.AlternativeId;
public class AlternativeIdOptions
{
    public int LimitOfAllowedProxyEmails { get; set; }
}

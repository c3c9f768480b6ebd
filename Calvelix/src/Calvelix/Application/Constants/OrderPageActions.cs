/*
 * Mode strings for the order page, one for signing up and one for renewing.
 */
namespace Calvelix.Application.Constants;

public static class OrderPageActions
{
    public const string SignUpMode = "signup";
    public const string RenewMode = "renew";
}

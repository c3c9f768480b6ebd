namespace Calvelix.Application.Constants;

/// <summary>
/// Links into the product's web account pages. They point at this machine.
/// </summary>
public static class CalvelixUrls
{
    public static class Account
    {
        public static string LinkAccountUrl() => "http://localhost:5080/account/link";
    }
}

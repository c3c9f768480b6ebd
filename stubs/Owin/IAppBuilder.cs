// Stand-in for the Owin package (IAppBuilder), which NuGet does not serve here. Only the old
// OWIN start-up classes name it; nothing here builds an OWIN pipeline (the services host
// ASP.NET Core), so only the member those classes reach is declared.
namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>
        /// Adds a middleware (a type, an instance or a delegate) with its constructor arguments.
        /// </summary>
        IAppBuilder Use(object middleware, params object[] args);
    }
}

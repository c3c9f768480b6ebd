// Stand-in for the Microsoft.Owin package (the generic Use<T> extension), which does not restore
// here (its dependency Owin is not served). Only the old OWIN start-up code (023 AppConfig) calls it.
namespace Owin
{
    public static class AppBuilderUseExtensions
    {
        /// <summary>
        /// Adds the middleware type <typeparamref name="T"/>; the builder creates it with
        /// <paramref name="args"/>.
        /// </summary>
        public static IAppBuilder Use<T>(this IAppBuilder app, params object[] args)
        {
            return app.Use(typeof(T), args);
        }
    }
}

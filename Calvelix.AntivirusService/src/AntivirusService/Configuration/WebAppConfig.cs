/*
 * Replaces any configured URLs with one local HTTP address on a fixed port. It adds routing and
 * client process authentication middleware and maps MainHub at its path.
 */
using Microsoft.AspNetCore.Builder;
using Calvelix.AntivirusService.Connection.Hubs;
using Calvelix.AntivirusService.Connection.Middlewares;

namespace Calvelix.AntivirusService.Configuration;

public static class WebAppConfig
{
    public static WebApplication ConfigureWebApp(this WebApplication app)
    {
        app.Urls.Clear();
        app.Urls.Add("http://localhost:34615");
        app.UseRouting();
        // Because it is placed between UseRouting and MapHub, this middleware runs before the hub
        // endpoint.
        app.UseMiddleware<ClientProcessAuthenticationMiddleware>();
        app.MapHub<MainHub>("/telleren");

        return app;
    }
}

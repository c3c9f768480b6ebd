/*
 * Declares how the app fetches a connectivity test page and then posts the resulting test report.
 */
using Calvelix.API.Models;

namespace Calvelix.API.Clients;

public interface IConnectionTestClient
{
    Task<HttpResponseMessage> GetTestPage(CancellationTokenSource? cancellationToken = null);

    Task PostConnectionTestReport(ConnectionTestReport testReport,
        CancellationToken cancellationToken = default);
}

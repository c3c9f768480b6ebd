/*
 * Runs WQL queries and instance updates against the local machine, each in its own short-lived CIM
 * session, and reports outcomes as FluentResults results instead of exceptions. Exceptions are
 * logged with the namespace and query and become failed results.
 */
using FluentResults;

using Microsoft.Management.Infrastructure;

using NLog;

namespace Calvelix.Utilities.Cim;

public static class CimInstanceProvider
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private const string QueryDialect = "WQL";

    public static Result<List<CimInstance>> GetCimInstances(string namespaceName, string query)
    {
        try
        {
            using var session = CimSession.Create(null);

            var cimInstances = session
                .QueryInstances(namespaceName, QueryDialect, query)
                .ToList();

            // An empty result set counts as failure here, while QueryCimInstances returns success
            // with an empty array.
            return cimInstances.Any()
                ? Result.Ok(cimInstances)
                : Result.Fail($"Query returned 0 elements");
        }
        catch (Exception exception)
        {
            LogError(exception, namespaceName, query);
            return Result.Fail(string.Empty);
        }
    }

    public static Result<CimInstance[]> QueryCimInstances(string namespaceName, string query, int count)
    {
        try
        {
            using var session = CimSession.Create(null);

            // Take stops enumerating after count items; a count of zero or less gives an empty
            // array.
            return Result.Ok(session
                .QueryInstances(namespaceName, QueryDialect, query)
                .Take(count)
                .ToArray());
        }
        catch (Exception exception)
        {
            LogError(exception, namespaceName, query);
            return Result.Fail(string.Empty);
        }
    }

    public static Result ModifyCimInstance(CimInstance instance)
    {
        return Result.Try(() =>
        {
            using var session = CimSession.Create(null);
            // The namespace is fixed, so this only updates instances from root/StandardCimv2.
            session.ModifyInstance("root/StandardCimv2", instance);
        }, ex =>
        {
            _logger.Error(ex, "Failed to modify Cim instance");
            return new Error(ex.Message);
        });
    }

    private static void LogError(Exception ex, string namespaceName, string query)
    {
        _logger.Error(ex, $"Failed to query Cim instances. CimNameSpaceName: '{namespaceName}', Query: '{query}'");
    }
}

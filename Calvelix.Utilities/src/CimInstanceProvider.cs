/*
 * Runs WQL queries against the local machine through CIM and wraps the returned instances in
 * FluentResults results, logging any exception along with the namespace and query. Each method
 * opens its own CimSession and disposes it before returning. GetCimInstances treats an empty
 * result as a failure, while QueryCimInstances returns at most a given number of instances and
 * accepts an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentResults;
using Microsoft.Management.Infrastructure;
using NLog;

namespace Calvelix.Utilities;

public static class CimInstanceProvider
{
    private const string QueryDialect = "WQL";
    
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public static Result<List<CimInstance>> GetCimInstances(string namespaceName, string query)
    {
        try
        {
            using CimSession mySession = CimSession.Create(null);
            // ToList enumerates the query inside the try block, so errors raised while the results
            // are read are caught and logged here.
            var cimInstances = mySession.QueryInstances(namespaceName, QueryDialect, query).ToList();

            // An empty result becomes a failure, so a caller only gets Ok when it has at least one
            // instance.
            return cimInstances.Any()
                ? Result.Ok(cimInstances)
                : Result.Fail("Query returned 0 elements");
        }
        catch (Exception ex)
        {
            LogError(ex, namespaceName, query);

            return Result.Fail(string.Empty);
        }
    }

    public static Result<CimInstance[]> QueryCimInstances(string namespaceName, string query, int count)
    {
        try
        {
            using CimSession mySession = CimSession.Create(null);
            // Take stops the enumeration after count items. A count of zero or less gives an empty
            // array that is still returned as Ok.
            var cimInstances = mySession.QueryInstances(namespaceName, QueryDialect, query)
                .Take(count).ToArray();

            return Result.Ok(cimInstances);
        }
        catch (Exception ex)
        {
            LogError(ex, namespaceName, query);

            return Result.Fail(string.Empty);
        }
    }

    private static void LogError(Exception ex, string namespaceName, string query)
    {
        _logger.Error(ex, $"Failed to query Cim instances. CimNameSpaceName: '{namespaceName}', Query: '{query}'");
    }
}

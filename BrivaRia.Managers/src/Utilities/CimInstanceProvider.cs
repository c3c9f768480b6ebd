/*
 * Runs a WQL query against the local machine through a CIM session and returns the outcome as a
 * FluentResults Result. Exceptions from the query are logged here and not thrown to callers.
 */
using FluentResults;
using Microsoft.Management.Infrastructure;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrivaRia.Utilities;

public static class CimInstanceProvider
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private const string QueryDialect = "WQL";

    public static Result<List<CimInstance>> GetCimInstances(string namespaceName,
        string query)
    {
        try
        {
            using var cimSession = CimSession.Create(null);
            // ToList reads every instance while the session is still open; the session is disposed
            // when the method returns.
            var instances = cimSession.QueryInstances(namespaceName, QueryDialect, query).ToList();
            
            // A query that returns no instances is treated as a failure, not as an empty success.
            return instances.Any()
                ? Result.Ok(instances)
                : Result.Fail("Query returned 0 elements");
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"Failed to query Cim instances. CimNameSpaceName: '{namespaceName}', Query: '{query}'");
            // The failure returned here carries an empty message; the details are in the log.
            return Result.Fail(string.Empty);
        }
    }
}

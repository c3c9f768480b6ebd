/*
 * Contract for resolving a hostname to a list of strings, through default servers or through given
 * server addresses. Each method takes a cache flag, an optional per-try timeout and a cancellation
 * token. ResolveFirstSuccessful takes several hostnames and returns its list inside a
 * FluentResults Result rather than bare.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Fluent = FluentResults;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public interface IDnsResolver
{
    Task<List<string>> ResolveMany(string hostname,
        bool useCache = true,
        TimeSpan? timeoutPerTry = null,
        System.Threading.CancellationToken token = default);

    Task<List<string>> ResolveMany(string hostname,
        IPAddress[] serverAddresses,
        bool useCache = true,
        TimeSpan? timeoutPerTry = null,
        System.Threading.CancellationToken token = default);

    Task<Fluent.Result<List<string>>> ResolveFirstSuccessful(string[] hostnamesToResolve,
        IPAddress[] serverAddresses,
        bool useCache = true,
        TimeSpan? timeoutPerTry = null,
        System.Threading.CancellationToken token = default);
}

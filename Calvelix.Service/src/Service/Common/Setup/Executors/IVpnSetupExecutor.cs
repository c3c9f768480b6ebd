using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Service.Common.Setup.Executors;

/// <summary>
/// Runs Calvelix.Vpn.Setup with a command; the result is a success only when it exits with 0.
/// </summary>
public interface IVpnSetupExecutor
{
    Task<Result> Execute(string command);

    Task<Result> Execute(string command, IReadOnlyDictionary<string, string> analyticProperties);
}

/*
 * Handles both deep-link commands through MediatR. One uses arguments carried in the command, and
 * the startup one reads the process command line from the environment. Both go through
 * RunDeepLinks, which parses each argument into a path, drops failures and blanks, and runs only
 * the first remaining path. Runner failures are logged as warnings and still returned to the
 * caller.
 */
using MediatR;
using NLog;
using Calvelix.Common.DeepLinks.Parsers;
using Calvelix.Common.DeepLinks.Runners;
using Calvelix.Utilities;
using FluentResults;
using Calvelix.Utilities.Environments;

namespace Calvelix.Common.DeepLinks.Commands.Handlers;

public class DeepLinkCommandHandler : IRequestHandler<RunStartupDeepLinkCommand, Result>,
    IRequestHandler<RunDeepLinkCommand, Result>
{
    
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IDeepLinkRunner _deepLinkRunner;
    private readonly IDeepLinkParser _deepLinkParser;
    private readonly IEnvironment _environment;
    public DeepLinkCommandHandler(IDeepLinkRunner deepLinkRunner, IDeepLinkParser deepLinkParser, IEnvironment environment)
    {
        _deepLinkRunner = deepLinkRunner;
        _deepLinkParser = deepLinkParser;
        _environment = environment;
    }
    
    public async Task<Result> Handle(RunDeepLinkCommand request, CancellationToken cancellationToken)
    {
        return await RunDeepLinks(request.Arguments);
    }

    public async Task<Result> Handle(RunStartupDeepLinkCommand request, CancellationToken cancellationToken)
    {
        return await RunDeepLinks(_environment.GetCommandLineArgs());
    }

    private async Task<Result> RunDeepLinks(string[] args)
    {
        var paths = GetPaths(args);
        if (!paths.Any())
        {
            // An empty or fully invalid argument list stops here without calling the runner.
            return Result.Fail("No deep links to run");
        }
        var path = paths.First();
        return await _deepLinkRunner.Run(path)
            .OnFailureAsync(_ =>
            {
                _logger.Warn($"Failed to run {path}: {_.FirstOrDefault()?.Message}");
                return Task.CompletedTask;
            });
    }

    private string[] GetPaths(string[] args)
    {
        var arguments = args
            .Select(_deepLinkParser.ParsePath)
            .Select(_ => _.GetValueOrDefault(""))
            .Where(_ => !string.IsNullOrWhiteSpace(_))
            .ToArray();
        // Extra links are only logged, and RunDeepLinks still runs just the first one.
        if (arguments.Length > 1)
        {
            _logger.Warn("Multiple deep links detected " + string.Join(',', arguments));
        }
        return arguments;
    }
}

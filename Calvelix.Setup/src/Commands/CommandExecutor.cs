/*
 * Maps a command-line name to a MediatR request, sends it, and turns the outcome into a
 * FluentResults Result that is logged before being returned. Unknown names and exceptions thrown
 * while sending both become failed results, so callers check the result instead of catching.
 */
using FluentResults;
using MediatR;
using NLog;

namespace Calvelix.Setup.Commands;

public class CommandExecutor : ICommandExecutor
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IMediator _mediator;

    public CommandExecutor(IMediator mediator) => _mediator = mediator;

    public async Task<Result> Execute(string commandName)
    {
        var result = await ExecuteCore(commandName);
        LogResult(commandName, result);

        return result;
    }

    /// <summary>
    /// A throwing handler is logged here with its exception, and its message becomes the Result
    /// error, so LogResult only adds a one-line summary.
    /// </summary>
    private async Task<Result> ExecuteCore(string commandName)
    {
        try
        {
            var command = GetCommand(commandName);

            if (command == null)
            {
                return Result.Fail("Missing command " + commandName);
            }

            await _mediator.Send(command);
            return Result.Ok();
        }
        catch (Exception exception)
        {
            _logger.Error(exception);
            return Result.Fail(exception.Message);
        }
    }

    private static void LogResult(string commandName, Result result)
    {
        if (result.IsSuccess)
        {
            _logger.Info("Command " + commandName + " executed succesfully");
        }
        else
        {
            _logger.Error("Command " + commandName + " failed.");
        }
    }

    /// <summary>
    /// Exact, case-sensitive match: "--register-deep-link-protocol" yields
    /// RegisterDeepLinkProtocol, and any other name yields null.
    /// </summary>
    private static IRequest? GetCommand(string commandName) => commandName switch
    {
        "--register-deep-link-protocol" => new RegisterDeepLinkProtocol(),
        "--unregister-deep-link-protocol" => new UnregisterDeepLinkProtocol(),
        _ => null
    };
}

public record RegisterDeepLinkProtocol : IRequest;

public record UnregisterDeepLinkProtocol : IRequest;

/*
 * Runs one request-reply exchange over a pipe per call: connect to the pipe named in the request,
 * write the serialized request, read one reply and deserialize it into the caller's type. Errors
 * inside the try become a failed result instead of an exception, and the finally block disconnects
 * the pipe afterwards.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes;

using Contracts.Extensions;
using Contracts.Models;
using Common;
using FluentResults;

public class PipeClient : IPipeClient
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly INamedPipeClient _client;
    public PipeClient(INamedPipeClient namedPipeClient)
    {
        _client = namedPipeClient;
    }

    public async Task<Result<TResponse?>> SendRequestAsync<TResponse>(IpcRequest request, CancellationToken token = default)
    {
        try
        {
            await _client.ConnectAsync(request.PipeName, token);

            byte[] serializedData = request.SerializeToByteArray()!;
            await _client.WriteAsync(serializedData, token);

            // The read is not tied to the cancellation token, so cancellation only affects
            // connecting and writing.
            byte[]? responseData = await _client.ReadFullyAsync();

            return responseData is not null
                    ? responseData.DeserializeFromByteArray<TResponse>()!.ToResult()
                    : Result.Fail("Response was null.");
        }
        catch (TaskCanceledException taskCan)
        {
            // TaskCanceledException derives from OperationCanceledException, so its catch must
            // come first to be reached.
            _logger.Info(taskCan, "Task was canceled.");
            return Result.Fail("Task was canceled.");
        }
        catch (OperationCanceledException opCan)
        {
            _logger.Info(opCan, "Operation was canceled.");
            return Result.Fail("Operation was canceled.");
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Unexpected error occured.");
            return Result.Fail("Unexpected error occured.");
        }
        finally
        {
            await _client.DisconnectAsync();
        }
    }
}

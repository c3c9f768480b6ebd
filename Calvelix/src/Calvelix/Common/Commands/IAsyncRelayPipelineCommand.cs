/*
 * An async relay command that also accepts asynchronous actions to run before and after its
 * execution.
 */
using CommunityToolkit.Mvvm.Input;

namespace Calvelix.Common.Commands;

public interface IAsyncRelayPipelineCommand : IAsyncRelayCommand
{
    void AddPreExecuteAction(Func<Task> action);
    void AddPostExecuteAction(Func<Task> action);
}

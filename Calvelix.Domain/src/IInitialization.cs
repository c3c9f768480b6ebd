/*
 * A single asynchronous Initialize method that returns a Task to await.
 */
namespace Calvelix.Domain;

public interface IInitialization
{
    Task Initialize();
}

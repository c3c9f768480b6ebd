/*
 * Declares the context-menu command lifecycle: register, rename, sync path, enable, disable,
 * unregister, and status checks.
 */
namespace Calvelix.Utilities.ContextMenu;

public interface IContextMenuRegistrator
{
    void Register(string commandName);

    void UpdateName(string updatedCommandName);

    void SynchronizePath();

    void Disable();

    void Enable();

    void Unregister();

    bool IsRegistered();

    bool IsEnabled();
}

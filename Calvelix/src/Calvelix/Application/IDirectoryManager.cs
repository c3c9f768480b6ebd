/*
 * Asks for a directory given a description; Option represents no selection without null.
 */
using Calvelix.Utilities.Functional;

namespace Calvelix.Application;

public interface IDirectoryManager
{
    Option<string> SelectDirectory(string description);
}

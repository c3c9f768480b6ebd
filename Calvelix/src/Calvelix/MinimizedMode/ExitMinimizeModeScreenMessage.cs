/*
 * Carries no fields or members, so its type alone conveys meaning.
 */
namespace Calvelix.MinimizedMode
{
    public sealed class ExitMinimizeModeScreenMessage
    {    
    }
}

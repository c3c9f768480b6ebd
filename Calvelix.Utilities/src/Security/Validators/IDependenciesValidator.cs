/*
 * Declares an asynchronous dependency validation that returns no value.
 */
using System.Threading.Tasks;

namespace Calvelix.Utilities.Security.Validators
{
    public interface IDependenciesValidator
    {
        Task ValidateDependencies();
    }
}

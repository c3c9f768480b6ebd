/*
 * Declares one report call in which feedback, tag and allowContact are optional.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Feedback
{
    public interface IConnectionRating
    {
        Task SendReport(bool like, string connectedToServer, string feedback = null, string tag = null, bool allowContact = false);
    }
}

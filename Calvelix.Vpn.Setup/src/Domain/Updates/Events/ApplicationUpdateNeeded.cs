/*
 * Carries an update's title and description, fixed at construction; unlike UpdateInfo it has no
 * release stage.
 */
namespace Calvelix.Domain.Updates.Events
{
    public class ApplicationUpdateNeeded
    {
        private readonly string _title;
        private readonly string _description;

        public ApplicationUpdateNeeded(string title, string description)
        {
            _title = title;
            _description = description;
        }

        public string Title => _title;

        public string Description => _description;
    }
}

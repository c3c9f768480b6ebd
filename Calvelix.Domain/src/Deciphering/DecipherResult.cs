/*
 * Immutable pair of a question string and its answer string, set at construction.
 */
namespace Calvelix.Domain.Deciphering
{
    public class DecipherResult
    {
        public DecipherResult(string question, string answer)
        {
            Question = question;
            Answer = answer;
        }

        public string Question { get; }

        public string Answer { get; }
    }
}

/*
 * Contract for returning a string with user-identifying parts masked.
 */
namespace Calvelix.Utilities.Windows.Analytics.Anonymization
{
    public interface IUserDataRemover
    {
        string RemoveUserData(string value);
    }
}

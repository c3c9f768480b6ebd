namespace Calvelix.Update.Internals
{
    public interface ISetupFileValidator
    {
        /// <summary>
        /// A zero length, or a null or empty hash, skips that check.
        /// </summary>
        bool IsValid(string setupFile, int expectedLength, string expectedHash);
    }
}

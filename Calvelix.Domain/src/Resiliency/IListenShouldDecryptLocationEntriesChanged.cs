namespace Calvelix.Domain.Resiliency
{
    /// <summary>
    /// Contract for ShouldDecryptLocationEntries change, useful for external observers.
    /// </summary>
    public interface IListenShouldDecryptLocationEntriesChanged
    {
        /// <summary>
        /// ShouldDecryptLocationEntries changed listener
        /// </summary>
        /// <param name="shouldDecryptLocationEntries">ShouldDecryptLocationEntries state indicator.</param>
        void OnShouldDecryptLocationEntriesChanged(bool shouldDecryptLocationEntries);
    }
}

namespace Calvelix.Update
{
    public enum UpdateType
    {
        /// <summary>
        /// None is the default value, and UpdateFinder only produces Normal or Required.
        /// </summary>
        None,
        Normal,
        Required
    }
}

namespace Calvelix.TrayPopUp.Messages
{
    /// <summary>
    /// Show is true to display the personalization screen and false to hide it.
    /// </summary>
    public sealed class ShowPersonalizationScreenMessage
    {
        public ShowPersonalizationScreenMessage(bool show)
        {
            Show = show;
        }

        public bool Show { get; }
    }
}

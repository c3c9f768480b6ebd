namespace Calvelix.TrayPopUp.Messages
{
    /// <summary>
    /// IsVisible toggles the unpersonalized screen in the tray pop-up.
    /// </summary>
    public sealed class ShowUnpersonalizedScreenMessage
    {
        public ShowUnpersonalizedScreenMessage(bool isVisible)
        {
            IsVisible = isVisible;
        }

        public bool IsVisible { get; }
    }
}

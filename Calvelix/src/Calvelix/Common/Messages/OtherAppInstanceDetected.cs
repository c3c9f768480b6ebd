namespace Calvelix.Common.Messages
{
    /// <summary>
    /// A second copy of the app was started; carries the arguments it was started with.
    /// </summary>
    public sealed class OtherAppInstanceDetected
    {
        public string[] StartupArguments { get; init; } = [];
    }
}

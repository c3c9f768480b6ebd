namespace Calvelix.Controls.Other
{
    /// <summary>
    /// The list assigned to ConditionalEventTrigger.Triggers in XAML.
    /// </summary>
    public class ConditionalEventTriggerCollection : List<ConditionalEventTrigger>
    {
    }
}

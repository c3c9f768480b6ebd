/*
 * Holds one selectable reason for turning a feature off: a fixed translation key and reason text,
 * plus a mutable selection flag.
 */
namespace Calvelix.FeatureFeedback.Models;

public class FeatureTurnOffReasonModel
{
    public string DescriptionTranslationKey { get; }

    public string Reason { get; }

    public FeatureTurnOffReasonModel(string descriptionTranslationKey, string reason)
    {
        DescriptionTranslationKey = descriptionTranslationKey;
        Reason = reason;
    }

    /// <summary>
    /// Plain settable property without change notification.
    /// </summary>
    public bool IsSelected { get; set; }
}

/*
 * Message naming which OneFeature value should be shown.
 */
namespace Calvelix.Features.Messages
{
    public sealed class ShowCalvelixOneFeatureMessage
    {
        public OneFeature Feature { get; }

        public ShowCalvelixOneFeatureMessage(OneFeature feature)
        {
            Feature = feature;
        }
    }
}

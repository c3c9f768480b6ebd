/*
 * An immutable analytics event whose four strings must be set at creation. By default user and
 * quick-auto-connect info are included and address info is not.
 */
namespace Calvelix.Infrastructure.Analytics.Models
{
    public record EventData
    {
        public required string Category { get; init; }

        public required string Action { get; init; }

        public required string Label { get; init; }

        public required string EventValue { get; init; }

        public bool IsWithAddressInformation { get; init; }
        public bool IsWithUserInfo { get; init; } = true;
        public bool IsWithQuickAutoConnectInfo { get; init; } = true;
    }
}

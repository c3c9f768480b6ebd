namespace TelleRen.ProtectionHistory.Options
{
    public record ProtectionHistoryOptions
    {
        public const string SectionName = "protectionHistoryOptions";

        // maximum amount of items to have in a preview
        public required int PreviewItemCapacity { get; init; }

        /// <summary>
        /// Size of the first history page; pages after it use PageSize.
        /// </summary>
        public required int InitialPageSize { get; init; }

        public required int PageSize { get; init; }
    }
}

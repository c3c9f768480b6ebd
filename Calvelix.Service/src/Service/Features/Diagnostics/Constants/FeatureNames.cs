/*
 * Holds readable feature labels as const strings; because they are const, their values are copied
 * into each calling assembly when it is built.
 */
namespace Calvelix.Service.Features.Diagnostics.Constants
{
    public static class FeatureNames
    {
        public const string VpnConnection = "Vpn connection";

        public const string KillSwitch = "Kill switch";

        public const string WebContentBlocker = "Web content blocker";

        public const string CleanWeb = "Clean web";
    }
}

/*
 * Extension methods translate notification categories between the app-level enum and the enum in
 * Calvelix.Domain.Settings.Notifications, and map a category to the product it belongs to. Each
 * switch lists the same seven categories one to one. Any other value, such as an undefined integer
 * cast to the enum, throws ArgumentOutOfRangeException. A new category needs an arm in all three
 * methods, or converting it will throw.
 */
using System;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;

namespace Calvelix.Common.Notifications.CustomNotifications.Mappers
{
    // Declared inside the namespace so that it wins over the Calvelix.Persistence namespace.
    using Persistence = Calvelix.Domain.Settings.Notifications;

    public static class NotificationCategoryMapper
    {
        /// <summary>
        /// Callers such as the dismiss handler use this before handing a category to the
        /// repository, which takes the persistence enum. The arms match members by name, not by
        /// numeric value, so the underlying numbers of the two enums do not need to agree.
        /// </summary>
        public static Persistence.NotificationCategoryType ToPersistence(this NotificationCategoryType notificationCategory)
        {
            return notificationCategory switch
            {
                NotificationCategoryType.Critical => Persistence.NotificationCategoryType.Critical,
                NotificationCategoryType.Onboarding => Persistence.NotificationCategoryType.Onboarding,
                NotificationCategoryType.VpnUnsecureNetworkDetected => Persistence.NotificationCategoryType.VpnUnsecureNetworkDetected,
                NotificationCategoryType.VpnTrustedNetworkJoined => Persistence.NotificationCategoryType.VpnTrustedNetworkJoined,
                NotificationCategoryType.VpnAutoConnected => Persistence.NotificationCategoryType.VpnAutoConnected,
                NotificationCategoryType.AvFullScanStartingSoon => Persistence.NotificationCategoryType.AvFullScanStartingSoon,
                NotificationCategoryType.AvPauseEndingSoon => Persistence.NotificationCategoryType.AvPauseEndingSoon,
                _ => throw new ArgumentOutOfRangeException(nameof(notificationCategory), notificationCategory, null)
            };
        }

        /// <summary>
        /// This is the inverse of ToPersistence: for every listed category,
        /// ToExternal(ToPersistence(x)) returns x.
        /// </summary>
        public static NotificationCategoryType ToExternal(this Persistence.NotificationCategoryType notificationCategory)
        {
            return notificationCategory switch
            {
                Persistence.NotificationCategoryType.Critical => NotificationCategoryType.Critical,
                Persistence.NotificationCategoryType.Onboarding => NotificationCategoryType.Onboarding,
                Persistence.NotificationCategoryType.VpnUnsecureNetworkDetected => NotificationCategoryType.VpnUnsecureNetworkDetected,
                Persistence.NotificationCategoryType.VpnTrustedNetworkJoined => NotificationCategoryType.VpnTrustedNetworkJoined,
                Persistence.NotificationCategoryType.VpnAutoConnected => NotificationCategoryType.VpnAutoConnected,
                Persistence.NotificationCategoryType.AvFullScanStartingSoon => NotificationCategoryType.AvFullScanStartingSoon,
                Persistence.NotificationCategoryType.AvPauseEndingSoon => NotificationCategoryType.AvPauseEndingSoon,
                _ => throw new ArgumentOutOfRangeException(nameof(notificationCategory), notificationCategory, null)
            };
        }

        /// <summary>
        /// Groups categories by product. Critical and Onboarding go to General, the three
        /// Vpn-prefixed categories go to Vpn, and the two Av-prefixed ones go to Antivirus. For
        /// example, AvPauseEndingSoon gives ProductType.Antivirus.
        /// </summary>
        public static ProductType ToProduct(this NotificationCategoryType notificationCategory)
        {
            return notificationCategory switch
            {
                NotificationCategoryType.Critical => ProductType.General,
                NotificationCategoryType.Onboarding => ProductType.General,
                NotificationCategoryType.VpnUnsecureNetworkDetected => ProductType.Vpn,
                NotificationCategoryType.VpnTrustedNetworkJoined => ProductType.Vpn,
                NotificationCategoryType.VpnAutoConnected => ProductType.Vpn,
                NotificationCategoryType.AvFullScanStartingSoon => ProductType.Antivirus,
                NotificationCategoryType.AvPauseEndingSoon => ProductType.Antivirus,
                _ => throw new ArgumentOutOfRangeException(nameof(notificationCategory), notificationCategory, null)
            };
        }
    }
}

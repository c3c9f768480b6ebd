/*
 * Data contract enum of OpenVPN error kinds, numbered from 1, so the default value 0 matches no
 * member.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models
{
    [DataContract]
    public enum OpenVpnErrorType
    {
        /// <summary>
        /// DataContractSerializer only accepts enum values marked EnumMember, so a new member needs
        /// this attribute to cross the wire.
        /// </summary>
        [EnumMember]
        NetshError = 1,
        [EnumMember]
        AuthorizationError = 2,
        [EnumMember]
        TapAdapterInUserError = 3,
        [EnumMember]
        NoTapAdaptersError = 4,
        [EnumMember]
        TapRequiresUpdateError = 5,
        [EnumMember]
        TimeoutError = 6,
        [EnumMember]
        Unknown = 7
    }
}

/*
 * Interface-type codes read straight from the IfType field of the native adapter record. The uint
 * backing and the explicit numbers must match the native numbering, because marshalling copies the
 * raw number unchecked. A code this enum does not list still arrives as a plain cast value instead
 * of failing.
 */
namespace Calvelix.Utilities.Network.NativeTypes;

/// <remarks>
/// Reference: https://docs.microsoft.com/en-us/windows/desktop/api/ipifcons/ne-ipifcons-_ndis_medium
/// </remarks>
internal enum IfType : uint
{
    /// <summary>
    /// Some other type of network interface.
    /// </summary>
    Other = 1,

    /// <summary>
    /// Values run contiguously from Other (1) through ReceiveOnly (145), and there is no zero
    /// member, so default(IfType) is not a named value.
    /// </summary>
    Regular1822 = 2,

    Hdh1822 = 3,

    /// <summary>
    /// ddn-x25
    /// </summary>
    DdnX25 = 4,

    Rfc877X25 = 5,

    /// <summary>
    /// Ethernet network interface.
    /// </summary>
    EthernetCsmacd = 6,

    Is088023Csmacd = 7,

    Iso88024Tokenbus = 8,

    Iso88025Tokenring = 9,

    Iso88026Man = 10,

    Starlan = 11,

    Proteon10Mbit = 12,

    Proteon80Mbit = 13,

    Hyperchannel = 14,

    Fddi = 15,

    LapB = 16,

    Sdlc = 17,

    Ds1 = 18,

    E1 = 19,

    BasicIsdn = 20,

    PrimaryIsdn = 21,

    /// <summary>
    /// Some sort of serial line connection - an RS-232 link, for example.
    /// </summary>
    Point2PointSerial = 22,

    /// <summary>
    /// ppp
    /// </summary>
    Ppp = 23,

    /// <summary>
    /// A software loopback network interface.
    /// </summary>
    SoftwareLoopback = 24,

    Eon = 25,

    Ethernet3Mbit = 26,

    Nsip = 27,

    Slip = 28,

    Ultra = 29,

    Ds3 = 30,

    Sip = 31,

    Framerelay = 32,

    Rs232 = 33,

    Para = 34,

    Arcnet = 35,

    ArcnetPlus = 36,

    /// <summary>
    /// asynchronous transfer mode
    /// </summary>
    Atm = 37,

    MioX25 = 38,

    Sonet = 39,

    X25Ple = 40,

    Iso88022Llc = 41,

    Localtalk = 42,

    SmdsDxi = 43,

    FramerelayService = 44,

    V35 = 45,

    Hssi = 46,

    Hippi = 47,

    Modem = 48,

    Aal5 = 49,

    SonetPath = 50,

    SonetVt = 51,

    SmdsIcip = 52,

    Virtual = 53,

    /// <summary>
    /// Multiplexing
    /// </summary>
    Multiplexor = 54,

    Ieee80212 = 55,

    Fibrechannel = 56,

    Hippiinterface = 57,

    FramerelayInterconnect = 58,

    Aflane8023 = 59,

    Aflane8025 = 60,

    Cctemul = 61,

    Fastether = 62,

    Isdn = 63,

    V11 = 64,

    V36 = 65,

    G70364K = 66,

    G7032Mb = 67,

    Qllc = 68,

    FastetherFx = 69,

    Channel = 70,

    /// <summary>
    /// IEEE 802.11 wireless interfaces use 71, which is separate from EthernetCsmacd (6).
    /// </summary>
    Ieee80211 = 71,

    Ibm370Parchan = 72,

    Escon = 73,

    Dlsw = 74,

    IsdnS = 75,

    IsdnU = 76,

    LapD = 77,

    Ipswitch = 78,

    Rsrb = 79,

    AtmLogical = 80,

    Ds0 = 81,

    Ds0Bundle = 82,

    Bsc = 83,

    Async = 84,

    Cnr = 85,

    Iso88025RDtr = 86,

    Eplrs = 87,

    Arap = 88,

    PropCnls = 89,

    Hostpad = 90,

    Termpad = 91,

    FramerelayMpi = 92,

    X213 = 93,

    Adsl = 94,

    Radsl = 95,

    Sdsl = 96,

    Vdsl = 97,

    Iso88025Crfprint = 98,

    Myrinet = 99,

    VoiceEm = 100,

    VoiceFxo = 101,

    VoiceFxs = 102,

    VoiceEncap = 103,

    Overip = 104,

    AtmDxi = 105,

    AtmFuni = 106,

    AtmIma = 107,

    Pppmultilinkbundle = 108,

    IpoverCdlc = 109,

    IpoverClaw = 110,

    Stacktostack = 111,

    Virtualipaddress = 112,

    Mpc = 113,

    IpoverAtm = 114,

    Iso88025Fiber = 115,

    Tdlc = 116,

    Gigabitethernet = 117,

    Hdlc = 118,

    LapF = 119,

    V37 = 120,

    X25Mlp = 121,

    X25Huntgroup = 122,

    Transphdlc = 123,

    Interleave = 124,

    Fast = 125,

    Ip = 126,

    DocscableMaclayer = 127,

    DocscableDownstream = 128,

    DocscableUpstream = 129,

    A12Mppswitch = 130,

    /// <summary>
    /// Tunnel interfaces use this value; the specific kind of tunnel comes from the separate
    /// TunnelType field of the adapter record.
    /// </summary>
    Tunnel = 131,

    Coffee = 132,

    Ces = 133,

    AtmSubinterface = 134,

    L2Vlan = 135,

    L3Ipvlan = 136,

    L3Ipxvlan = 137,

    Digitalpowerline = 138,

    Mediamailoverip = 139,

    Dtm = 140,

    Dcn = 141,

    Ipforward = 142,

    Msdsl = 143,

    Ieee1394 = 144,

    /// <summary>
    /// This is the highest listed value. A code above 145 still marshals, but it matches no member
    /// and falls into a switch's default branch.
    /// </summary>
    ReceiveOnly = 145
}

/*
 * Declares CfgMgr32 configuration-manager calls for listing device instance IDs and for turning
 * device nodes off or on. A caller first asks for the ID list's length in characters, allocates a
 * char buffer of that length, and then fills it. The filled buffer holds null-terminated IDs one
 * after another, with an extra null at the end. An ID from that list goes to CM_Locate_DevNodeW,
 * whose by-ref output is the devnode handle that CM_Disable_DevNode and CM_Enable_DevNode take.
 * Every call reports its outcome as an EConfigRet value rather than throwing.
 */
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// Holds only static extern methods, and their strings are marshalled as UTF-16 because CharSet is
/// Unicode.
/// </summary>
public class DeviceNativeMethods
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/cfgmgr32/nf-cfgmgr32-cm_get_device_id_list_sizew
    /// </summary>
    [DllImport("CfgMgr32.dll", CharSet = CharSet.Unicode)]
    public static extern EConfigRet CM_Get_Device_ID_List_SizeW(
        [In, Out] ref uint idListlen,
        [In, Optional] string pszFilter,
        [In] ECMGetDeviceIDListFlags ulFlags
    );

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/cfgmgr32/nf-cfgmgr32-cm_get_device_id_listw
    /// </summary>
    [DllImport("CfgMgr32.dll", CharSet = CharSet.Unicode)]
    public static extern EConfigRet CM_Get_Device_ID_ListW(
        [In, Optional] string pszFilter,
        [In] char[] Buffer,
        [In] uint BufferLen,
        [In] ECMGetDeviceIDListFlags ulFlags
    );

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/cfgmgr32/nf-cfgmgr32-cm_locate_devnodew
    /// </summary>
    [DllImport("CfgMgr32.dll", CharSet = CharSet.Unicode)]
    public static extern EConfigRet CM_Locate_DevNodeW(
        [In, Out] ref uint pdnDevInst,
        [In, Optional] string pDeviceId,
        [In] ECMLocateDevNodeFlags ulFlags
    );

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/cfgmgr32/nf-cfgmgr32-cm_disable_devnode
    /// </summary>
    [DllImport("CfgMgr32.dll", CharSet = CharSet.Unicode)]
    public static extern EConfigRet CM_Disable_DevNode(
        [In] uint dnDevInst,
        [In] ECMDisableDevNodeFlags ulFlags
    );

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/win32/api/cfgmgr32/nf-cfgmgr32-cm_enable_devnode
    /// </summary>
    [DllImport("CfgMgr32.dll", CharSet = CharSet.Unicode)]
    public static extern EConfigRet CM_Enable_DevNode(
        [In] uint dnDevInst,
        [In] uint ulFlags = 0
    );
}

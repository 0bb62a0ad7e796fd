using System;
using System.Net.NetworkInformation;
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace SystemInfo
{
    /// <summary>
    /// Reports whether this computer is joined to a workgroup or a domain and that group's name.
    /// </summary>
    public class NetJoinInformation
    {
        #region CONSTANTS
        /// <summary>
        /// The order gives the numeric values the native call returns, 0 to 3, so members must not
        /// be reordered.
        /// </summary>
        public enum NETSETUP_JOIN_STATUS
        {
            NetSetupUnknownStatus = 0,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }
        #endregion
        #region ATTRIBUTES
        private string szName;
        private NETSETUP_JOIN_STATUS status;
        #endregion
        #region IMPORTS
        [DllImport("Netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetGetJoinInformation(String lpServer,
            out IntPtr lpNameBuffer, out NETSETUP_JOIN_STATUS BufferType);
        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr MemPtr);
        #endregion
        #region MEMBERS
        /// <summary>
        /// The join information is asked of the local computer, so this is its name.
        /// </summary>
        public string Computer
        {
            get { return Environment.MachineName; }
        }
        /// <summary>
        /// The workgroup or domain name.
        /// </summary>
        public string Name
        {
            get { return szName; }
        }
        public NETSETUP_JOIN_STATUS Status
        {
            get { return status; }
        }
        #endregion

        public NetJoinInformation()
        {
            szName = "";
            IntPtr lpNameBuffer = IntPtr.Zero;
            status = NETSETUP_JOIN_STATUS.NetSetupUnknownStatus;
            // A null server means the local computer. On failure the status is unknown, and the
            // buffer stays zero, which leaves the name empty.
            if (NetGetJoinInformation(null, out lpNameBuffer, out status) != 0)
                status = NETSETUP_JOIN_STATUS.NetSetupUnknownStatus;
            try
            {
                szName = Marshal.PtrToStringAuto(lpNameBuffer) ?? "";
            }
            finally
            {
                // The name buffer is allocated by the network API and must be released with this
                // call, not by the runtime, even if reading it throws.
                NetApiBufferFree(lpNameBuffer);
            }
        }
    }
}

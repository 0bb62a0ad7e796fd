using System;
using System.Runtime.InteropServices;

namespace MiteVio.SystemInformation
{
	/// <summary>
	/// Retrieves computer domain or workgroup membership information. 
	/// </summary>
	public class NetJoinInformation
	{
        /// <summary>
        /// Imports the function needed to retrieve domain/workgroup information.
        /// </summary>
        /// <param name="lpServer">Server</param>
        /// <param name="lpNameBuffer">Pointer to a buffer</param>
        /// <param name="BufferType">Buffer type</param>
        /// <returns></returns>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetGetJoinInformation
        (  string lpServer,
         out IntPtr lpNameBuffer,
         out NETSETUP_JOIN_STATUS BufferType
        );

        /// <summary>
        /// Frees memory allocated when using the NetGetJoinInformation method.
        /// </summary>
        /// <param name="MemPtr">Pointer to a buffer</param>
        /// <returns></returns>
        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr MemPtr);//Snippet from:http://support.microsoft.com/kb/139110
        
        /// <summary>
        /// Join status values returned by calling the NetGetJoinInformations method.
        /// </summary>
        public enum NETSETUP_JOIN_STATUS
        {
            NetSetupUnknownStatus,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }

        //instance variables
        private string szName;
        private NETSETUP_JOIN_STATUS status;

        /// <summary>
        /// Class constructor. Calls NetGetJoinInfo to get the domain or workgroup and the type.
        /// </summary>
		public NetJoinInformation()
		{
			// Name starts empty so the properties return a string rather than null if the call
			// below leaves no buffer.
			szName = "";
			IntPtr pName = IntPtr.Zero;
			// Preset to unknown; the out parameter is overwritten by the native call, and a failed
			// call sets it back to unknown.
			status = NETSETUP_JOIN_STATUS.NetSetupUnknownStatus;
			// A null server name asks about the local computer. The buffer returned in pName is
			// owned by netapi32 and must be released with NetApiBufferFree.
			if (NetGetJoinInformation(null, out pName, out status) != 0)
				status = NETSETUP_JOIN_STATUS.NetSetupUnknownStatus;
			try
			{
				// The string is copied into managed memory here, so freeing the native buffer
				// afterwards does not affect szName. With no buffer the name stays empty.
				szName = Marshal.PtrToStringAuto(pName) ?? "";
			}
			finally
			{
				// Runs even if the copy throws, so the native buffer is always released once it
				// has been requested.
				NetApiBufferFree(pName);
			}
		}

        /// <summary>
        /// Returns the name of the computer.
        /// </summary>
        public string Computer
        {
            get
            {
                // The join information is asked of the local computer, so this is its name.
                return Environment.MachineName;
            }
        }

        /// <summary>
        /// Returns the name of the domain or workgroup.
        /// </summary>
        public string Name
        {
            get
            {
                return szName;
            }
        }

        /// <summary>
        /// Returns the type of domain memership, either domain or workgroup.
        /// </summary>
        public NETSETUP_JOIN_STATUS Status
        {
            get
            {
                return status;
            }
        }
    }
}

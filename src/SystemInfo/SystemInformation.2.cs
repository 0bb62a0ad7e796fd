using System;
using System.Text;
using System.IO;
using System.Net;
using System.Management;
using System.Runtime.InteropServices;
using System.Collections;
namespace SystemInfo
{
    /// <summary>
    /// A snapshot of physical memory taken once at construction. Only ProcessWorkingMemory is read
    /// fresh on each access.
    /// </summary>
    public class MemoryInformation
    {
        private string physicalMemoryInstalled;
        private string physicalMemoryFree;
        private string physicalMemoryUsed;
        private string physicalMemoryLoad;

        private long longPhysicalMemoryTotal;
        private long longPhysicalMemoryFree;

         public string PhysicalMemoryInstalled { get { return physicalMemoryInstalled; } }
         public string PhysicalMemoryFree { get { return physicalMemoryFree; } }
         public string PhysicalMemoryLoad { get { return physicalMemoryLoad; } }
         public string PhysicalMemoryUsed { get { return physicalMemoryUsed; } }
         /// <summary>
         /// Read from the running process each time the property is accessed, formatted with
         /// thousands separators.
         /// </summary>
         public string ProcessWorkingMemory { get { return Environment.WorkingSet.ToString("#,#") + " bytes"; } }

        public MemoryInformation()
        {
            physicalMemoryInstalled = getTotalPhysicalMemory();
            physicalMemoryFree = getFreePhysicalMemory();
            // Load and used are computed from the two long fields set by the calls above, so they
            // must run after those calls.
            physicalMemoryLoad = getPhysicalMemoryLoad();
            physicalMemoryUsed = getUsedPhysicalMemory();
        }

        private string getTotalPhysicalMemory()
        {
            string memory = string.Empty;

            SelectQuery selectQuery = new SelectQuery("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(selectQuery);
            
            foreach (ManagementObject managementObject in objectSearcher.Get())
            {
                
                foreach (PropertyData property in managementObject.Properties)
                {
                    memory += property.Value.ToString();
                }
            }
            // With no WMI instance the string stays empty, and Convert.ToInt64 throws. That
            // exception is not caught in this class.
            Int64 number = Convert.ToInt64(memory);
            // Integer division truncates, and then 1 is added. 8,589,934,592 bytes gives 8192 + 1
            // = 8193 MB. Because of this the total is always at least 1.
            longPhysicalMemoryTotal = (number / 1024) / 1024 + 1;
            memory = longPhysicalMemoryTotal.ToString() + " MB";
            objectSearcher.Dispose();

            return memory;
        }

        private string getFreePhysicalMemory()
        {
            string memory = string.Empty;

            SelectQuery selectQuery = new SelectQuery("SELECT FreePhysicalMemory FROM Win32_OperatingSystem");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(selectQuery);

            foreach (ManagementObject managementObject in objectSearcher.Get())
            {
                foreach (PropertyData property in managementObject.Properties)
                {
                    memory += property.Value.ToString();
                }
            }
            Int64 number = Convert.ToInt64(memory);
            // Win32_OperatingSystem reports FreePhysicalMemory in kilobytes, so one division by
            // 1024 gives MB.
            longPhysicalMemoryFree = number / 1024;
            memory = longPhysicalMemoryFree.ToString() + " MB";
            objectSearcher.Dispose();

            return memory;
        }

        private string getUsedPhysicalMemory()
        {
            return (longPhysicalMemoryTotal - longPhysicalMemoryFree).ToString() + " MB";
        }

        private string getPhysicalMemoryLoad()
        {
            string memory = string.Empty;

            // The total is at least 1, so this never divides by zero. With 2048 MB free of 8193
            // MB, the result is 100 - 24.997 = "75.003%".
            memory = (100 - (((double)longPhysicalMemoryFree / (double)longPhysicalMemoryTotal) * 100)).ToString("#,#.###") + "%";
            
            return memory;

        }
    }
    /// <summary>
    /// The constructor does all the work. It resolves DNS, makes an HTTP request for the WAN
    /// address and browses ODBC for servers, so constructing this class can be slow.
    /// </summary>
    public class NetworkInformation
    {
        #region Private Variables
        // ODBC values
        const short SQL_HANDLE_ENV = 1;
        const short SQL_HANDLE_DBC = 2;
        const int SQL_ATTR_ODBC_VERSION = 200;
        const int SQL_OV_ODBC3 = 3;
        const short SQL_SUCCESS = 0;
        const short SQL_NEED_DATA = 99;
        const Int16 DEFAULT_RESULT_SIZE = 1024;
        const string SQL_DRIVER_STR = "DRIVER=SQL SERVER";
        
        // computer network information.
        private string computerDescription;
        private string hostname;
        private string networkName;
        private string networkType;
        private string lanIPAddress;
        private string wanIPAddress;
        private string networkRoles;
        private string nicPrimary;
        private ArrayList sqlServers;
        private NetJoinInformation netJoinInfo;
        #endregion
        #region ODBC Routines
        [DllImport("odbc32.dll")]
        private static extern short SQLAllocHandle(short hType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll")]
        private static extern short SQLSetEnvAttr(IntPtr henv, int attribute, IntPtr valuePtr, int strLength);

        [DllImport("odbc32.dll")]
        private static extern short SQLFreeHandle(short hType, IntPtr handle);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLBrowseConnect(IntPtr hconn, StringBuilder inString, short inStringLength, StringBuilder outString, short outStringLength, out short outLengthNeeded);
        #endregion

        #region Public Properties
        public string ComputerDescription { get { return computerDescription; } }
        public string DNSHostname { get { return hostname; } }
        public string IPAddressLAN { get { return lanIPAddress; } }
        public string IPAddressWAN { get { return wanIPAddress; } }
        public string NetBIOSComputerName { get { return Environment.MachineName; } }
        public string NetworkRoles { get { return networkRoles; } }
        public string PrimaryNetworkCard { get { return nicPrimary; } }
        public ArrayList SQLServers { get { return sqlServers; } }
        public NetJoinInformation.NETSETUP_JOIN_STATUS NetworkGroupType { get { return this.netJoinInfo.Status; } }
        public string NetworkName { get { return networkName; } }
        public string NetworkType { get { return networkType; } }
        public string Username { get { return Environment.UserName; } }
        public string FullUsername { get { return Environment.UserDomainName + "\\" + Environment.UserName; } }
        #endregion

        /// <summary>
        /// Constructor - builds an entire picture of the computer network, including hostname DNS name, current network, IP addresses, NICs, etc.
        /// </summary>
        public NetworkInformation()
        {
            // The join status must be read first, because the network type branches below depend
            // on it.
            this.netJoinInfo = new NetJoinInformation();
            if (this.netJoinInfo.Status == NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupDomainName)
            {
                networkType = "Domain";
                networkName = this.netJoinInfo.Name;
            }
            else if (this.netJoinInfo.Status == NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupWorkgroupName)
            {
                networkType = "Workgroup";
                networkName = this.netJoinInfo.Name;
            }
            else if (this.netJoinInfo.Status == NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupUnjoined)
            {
                networkType = "Unjoined Domain";
                networkName = this.netJoinInfo.Name;
            }
            else
            {
                networkType = "Unknown";
                networkName = "Unknown";
            }
            computerDescription = getComputerDescription();
            hostname = getDNSHostname();
            lanIPAddress = getLANAddress();
            wanIPAddress = getWANAddress();
            networkRoles = getNetworkRoles();
            nicPrimary = getPrimaryNetworkCard();
            sqlServers = this.GetSQLServersODBC();
        }

        #region "Get functions"

        /// <summary>
        /// DNS Name of the host computer. 
        /// Note: Will not report the DNS Name of the computer unless it is set in the AD DNS server, or the DNS server uses WINS name resolution. 
        /// Requires NETBIOS > TCP/IP for name resolution.
        /// </summary>
        private string getDNSHostname()
        {
            IPHostEntry ipEntry;
            try
            {
                ipEntry = Dns.GetHostEntry(Environment.MachineName);
            }
            catch (Exception) { return "Unable to resolve"; }
            return ipEntry.HostName;
        }

        private string getPrimaryNetworkCard()
        {
            string card = string.Empty;

            ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();

            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                // Only the adapter whose DeviceID is "1" is chosen. If none matches, the result is
                // "".
                if ((string)managementObject.GetPropertyValue("DeviceID") == "1")
                {
                    card = (string)managementObject.GetPropertyValue("Description");
                }
            }
            managementClass.Dispose(); managementObjectCollection.Dispose();

            return card;
        }

        private string getComputerDescription()
        {
            string description = string.Empty;
            // The WMI scope names the local machine explicitly as \\name\root\cimv2.
            string machineName = "\\\\" + Environment.MachineName;
            ManagementScope scope = new ManagementScope(machineName + "\\root\\cimv2");
            SelectQuery selectQuery = new SelectQuery("SELECT Description FROM Win32_OperatingSystem");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(scope, selectQuery);

            foreach (ManagementObject managementObject in objectSearcher.Get())
            {
                
                foreach (PropertyData property in managementObject.Properties)
                {
                    // The last non-empty value wins. If every value is empty, the description
                    // stays "".
                    if (property.Value.ToString() != "")
                    {
                        
                        description = property.Value.ToString();
                        
                    }
                }
            }

            objectSearcher.Dispose();

            return description;
        }

        private string getLANAddress()
        {
            string ipAddress = "";
            // holds IPv4 address
            string ipV4 = "";
            // holds ipV6 address
            string ipV6 = "";
            try
            {
                IPHostEntry ipEntry;
                ipEntry = Dns.GetHostEntry(Environment.MachineName);
                // The second lookup uses the host name returned by the first one. The address list
                // therefore belongs to the DNS host name.
                ipEntry = Dns.GetHostEntry(ipEntry.HostName);
                foreach (IPAddress addr in ipEntry.AddressList)
                {
                    // Every address outside InterNetwork is listed under IPv6.
                    if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        if (ipV4 == "")
                            ipV4 = "IPv4: " + addr.ToString();
                        else
                            ipV4 += "; " + addr.ToString();
                    }
                    else
                    {
                        if (ipV6 == "")
                            ipV6 = "IPv6: " + addr.ToString();
                        else
                            ipV6 += "; " + addr.ToString();
                    }
                }
                if (ipV4 == "" && ipV6 == "")
                    ipAddress = "None detected";
                else if (ipV4 == "")
                    ipAddress = ipV6;
                else if (ipV6 == "")
                    ipAddress = ipV4.Substring(6, (ipV4.Length - 6));
                else
                    ipAddress = ipV4 + "; " + ipV6;
            }
            catch (Exception) { return "Unknown"; }
            return ipAddress;
        }

        private string getWANAddress()
        {
            string wanAddress;
            string ips = "";
            int first;
            int last;
            WebClient client = null;
            StreamReader reader = null;

            try
            {
                client = new WebClient();
                // The page is read from the setting WanAddressPage where one is given.
                reader = new StreamReader(client.OpenRead(System.Configuration.ConfigurationManager.AppSettings["WanAddressPage"] ?? "http://checkip.dyndns.org/"));
                wanAddress = reader.ReadToEnd();
                // 20 is the length of "current ip address: ". When the marker is missing, IndexOf
                // returns -1 and first becomes 19, so first < 20 means not found.
                first = wanAddress.ToLower().IndexOf("current ip address: ") + 20;
                if (first < 20)
                    ips = "Unable to determine";
                else
                {
                    // The marker is found in a lowercased copy, but the text up to "</body>" is
                    // cut from the original response, so its case is kept.
                    last = wanAddress.ToLower().IndexOf("</body>");
                    if ((first >= 0) && (last >= 0))
                        ips = wanAddress.Substring(first, last - first);
                    else
                        ips = "Unable to determine";
                }
            }
            catch { ips = "Unable to determine"; }
            finally
            {
                // Both objects are null-checked because either constructor may have thrown before
                // assignment.
                if (reader != null)
                    reader.Close();
                if (client != null)
                    client.Dispose();
            }

            return ips;
        }

        private string getNetworkRoles()
        {
            string[] roles = new string[16];
            string roleString = string.Empty;
            SelectQuery selectQuery = new SelectQuery("SELECT Roles FROM Win32_ComputerSystem");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(selectQuery);
            try
            {
                foreach (ManagementObject managementObject in objectSearcher.Get())
                {
                    foreach (PropertyData property in managementObject.Properties)
                    {
                        if (property.Value.ToString() != "")
                        {
                            // Roles is a string array in WMI. A null value makes ToString above
                            // throw, and the catch then reports "Unknown".
                            roles = (string[])property.Value;
                        }
                    }
                }

                // Roles are joined with "; ", so {"LM_Workstation","LM_Server"} becomes
                // "LM_Workstation; LM_Server".
                foreach (string role in roles)
                {
                    if (string.IsNullOrEmpty(roleString))
                        roleString = role;
                    else
                        roleString += "; " + role;
                }
            }
            catch (Exception) { roleString = "Unknown"; }
            finally
            {
                objectSearcher.Dispose();
            }

            return roleString;
        }

        /// <summary>
        /// Get SQL Server names from ODBC DSN
        /// </summary>
        private ArrayList GetSQLServersODBC()
        {
            ArrayList serverList = new ArrayList();
            string[] servers = null;
            string outServerString = string.Empty;
            IntPtr hEnvironment = IntPtr.Zero;
            IntPtr hConnection = IntPtr.Zero;
            StringBuilder inString = new StringBuilder(SQL_DRIVER_STR), outString = new System.Text.StringBuilder(DEFAULT_RESULT_SIZE);
            // The lengths are character counts. CharSet.Ansi marshals one byte per character.
            Int16 inStringLength = (Int16)inString.Length, outStringLength = 0;
            try
            {
                // Initialize ODBC environment and request connection
                if (SQL_SUCCESS == SQLAllocHandle(SQL_HANDLE_ENV, hEnvironment, out hEnvironment) &&
                    SQL_SUCCESS == SQLSetEnvAttr(hEnvironment, SQL_ATTR_ODBC_VERSION, (IntPtr)SQL_OV_ODBC3, 0) &&
                    SQL_SUCCESS == SQLAllocHandle(SQL_HANDLE_DBC, hEnvironment, out hConnection) &&
                    SQL_NEED_DATA == SQLBrowseConnect(hConnection, inString, inStringLength, outString, DEFAULT_RESULT_SIZE, out outStringLength))
                {
                    // Response buffer was too small, reallocate and try again.
                    // This example is very unlikely to need to reallocate.
                    if (DEFAULT_RESULT_SIZE < outStringLength)
                    {
                        // Grows the buffer to the length the driver reported. The retry then
                        // passes that same length as the buffer size.
                        outString.Capacity = (Int32)outStringLength;
                        if (SQL_NEED_DATA != SQLBrowseConnect(hConnection, inString, inStringLength, outString, outStringLength, out outStringLength))
                        {
                            throw (new ApplicationException("Unabled to aquire SQL Servers from ODBC driver."));
                        }
                    }
                    // the response has the servers inside {} seperated by a , 
                    //format = ODBC:{Server1,Server2,...,ServerN}`
                    outServerString = outString.ToString();
                    // The server list sits between the first "{" and the first "}". For
                    // "X={AB,C}", start is 3 and end is 7 - 3 = 4, giving "AB,C". A missing "{"
                    // gives start 0 and a missing "}" gives a negative end, and either leaves the
                    // string empty.
                    int start = outServerString.IndexOf("{") + 1;
                    int end = outServerString.IndexOf("}") - start;
                    if (start > 0 && end > 0)
                        outServerString = outServerString.Substring(start, end);
                    else
                        outServerString = string.Empty;
                }
                
            }
            catch (Exception) { outServerString = string.Empty; }
            finally
            {
                // The connection handle is freed before the environment handle it was allocated
                // from. The zero checks cover a chain that failed before a handle was allocated.
                if (hConnection != IntPtr.Zero)
                    SQLFreeHandle(SQL_HANDLE_DBC, hConnection);
                if (hEnvironment != IntPtr.Zero)
                    SQLFreeHandle(SQL_HANDLE_ENV, hEnvironment);
            }

            // We got servers back, parse the servers
            if (outServerString.Length > 0)
                    servers = outServerString.Split(",".ToCharArray());


            // return the servers
            if (servers != null && servers.Length > 0)
            {
                foreach (string s in servers)
                {
                    // "(local)" is matched ignoring case and is replaced by this machine's NetBIOS
                    // name.
                    if (s.ToLower() == "(local)")
                        serverList.Add(Environment.MachineName);
                    else
                        serverList.Add(s);
                }
            }
            else
            {
                // The list is never empty. When no servers are found it holds one placeholder
                // entry, so Count alone cannot tell a caller whether servers exist.
                serverList.Add("No SQL servers detected.");
            }
            return serverList;
        }

        #endregion
    }
    /// <summary>
    /// Lists local fixed disks at construction. Free space for a single drive is read only when
    /// GetDiskSpaceInfo is called.
    /// </summary>
    public class HardDriveInformation
    {

        private ArrayList diskDrivesArray;
        private bool diskSpaceInfoValid;
        private string drive;
        private ulong freeBytesAvailableToCaller;
        private ulong totalNumberOfBytes;
        private ulong totalNumberOfFreeBytes;

        [DllImport("kernel32.dll")]
        private static extern bool GetDiskFreeSpaceEx(
        string drive,
        ref ulong freeBytesAvailableToCaller,
        ref ulong totalNumberOfBytes,
        ref ulong totalNumberOfFreeBytes
        );

        public ArrayList DiskDrives { get { return diskDrivesArray; } }
        public bool DiskSpaceInfoValid { get { return diskSpaceInfoValid; } }
        public string CurrentDrive { get { return drive; } }
        public ulong FreeBytesAvailableToCaller { get { return freeBytesAvailableToCaller; } }
        public ulong TotalNumberOfBytes { get { return totalNumberOfBytes; } }
        public ulong TotalNumberOfFreeBytes { get { return totalNumberOfFreeBytes; } }

        public HardDriveInformation()
        {
            ManagementClass lockDisk;
            ManagementClass physicalDisk;
            ManagementClass logicalDisk;
            ManagementObjectCollection lockDisks;
            ManagementObjectCollection physicalDisks;
            ManagementObjectCollection logicalDisks;

            lockDisk = new ManagementClass("Win32_LogicalDisk");
            lockDisks = lockDisk.GetInstances();
            physicalDisk = new ManagementClass("Win32_DiskDrive");
            physicalDisks = physicalDisk.GetInstances();
            logicalDisk = new ManagementClass("Win32_LogicalDiskToPartition");
            logicalDisks = logicalDisk.GetInstances();
            diskDrivesArray = new ArrayList();

            foreach (ManagementObject logicalDrive in lockDisks)
            {
                // Only logical disks whose Description is exactly "Local Fixed Disk" are listed.
                if ((string)logicalDrive.GetPropertyValue("Description") == "Local Fixed Disk")
                {
                    // The three collections are shared by every entry, so WMI is queried once
                    // rather than once per drive.
                    diskDrivesArray.Add(new DiskDrive((string)logicalDrive.GetPropertyValue("Name"), lockDisks, physicalDisks, logicalDisks));
                }
            }
            // The DiskDrive constructors read these collections only while they run. Disposing the
            // collections after the loop therefore leaves the entries already built intact.
            lockDisk.Dispose();
            physicalDisk.Dispose();
            logicalDisk.Dispose();
            lockDisks.Dispose();
            physicalDisks.Dispose();
            logicalDisks.Dispose();
        }

        private bool getDiskSpaceInfo(string drive)
        {
            return (GetDiskFreeSpaceEx(
                drive,
                ref freeBytesAvailableToCaller,
                ref totalNumberOfBytes,
                ref totalNumberOfFreeBytes
                ));
        }

        public void GetDiskSpaceInfo(string theDrive)
        {
            drive = theDrive;
            // The flag is cleared first so that figures left over from an earlier call are never
            // reported as valid.
            diskSpaceInfoValid = false;
            if (drive != null)
            {
                // Only null is screened here, and an empty string throws at this line. Only the
                // first character is used, and it must be an uppercase A to Z. "c:" is rejected,
                // while "C" and "C:" both query "C:\".
                char driveLetter = drive.ToCharArray(0, 1)[0];
                if (driveLetter >= 'A' && driveLetter <= 'Z')
                {
                    // The three ulong fields are filled by reference through GetDiskFreeSpaceEx.
                    // If the call fails they may still hold earlier values.
                    if (getDiskSpaceInfo(driveLetter + ":\\"))
                    {
                        diskSpaceInfoValid = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Contains all information of a physical or logical drive
    /// </summary>
    public class DiskDrive
    {
        #region Private Variables
        private string driveLetter;
        private string driveLabel; 
        private string driveDescription;
        private string driveFileSystem;
        private string driveModel;
        private ulong totalSpace;
        private ulong freeSpace;
        private ulong totalUserSpace;
        private ulong freeUserSpace;
        private ManagementObjectCollection disks;
        private ManagementObjectCollection diskDrives;
        private ManagementObjectCollection logicalDisks;
        #endregion
        #region Public Properties
        public string DriveLetter { get { return driveLetter; } }
        public string DriveLabel { get { return driveLabel; } }
        public string DriveModel { get { return driveModel; } }
        public string DriveDescription { get { return driveDescription; } }
        public string DriveFileSystem { get { return driveFileSystem; } }
        public ulong DriveTotalSpace { get { return totalSpace; } }
        public ulong DriveFreeSpace { get { return freeSpace; } }
        public ulong QuotaTotalSpace { get { return totalUserSpace; } }
        public ulong QuotaFreeSpace { get { return freeUserSpace; } }
        #endregion

        /// <summary>
        /// Field initializers run before every constructor body, including the one that receives
        /// collections from its caller, which releases them unused.
        /// </summary>
        private ManagementClass diskClass = new ManagementClass("Win32_LogicalDisk");
        private ManagementClass diskDriveClass = new ManagementClass("Win32_DiskDrive");
        private ManagementClass logicalDisk = new ManagementClass("Win32_LogicalDiskToPartition");
        
        public DiskDrive()
        {
            disks = diskClass.GetInstances();
            diskDrives = diskDriveClass.GetInstances();
            logicalDisks = logicalDisk.GetInstances();

            driveLetter = "";
            driveLabel = "";
            driveDescription = "";
            driveFileSystem = "";
            driveModel = "";
            totalSpace = 0;
            freeSpace = 0;
            totalUserSpace = 0;
            freeUserSpace = 0;
        }

        public DiskDrive(string drive)
        {
            disks = diskClass.GetInstances();
            diskDrives = diskDriveClass.GetInstances();
            logicalDisks = logicalDisk.GetInstances();

            if (this.getDriveValidity(drive))
            {
                driveLetter = drive;
                driveLabel = getDriveLabel(drive);
                driveDescription = getDriveDescription(drive);
                driveFileSystem = getDriveFileSystem(drive);
                driveModel = getDriveModel(drive);
                totalSpace = 0;
                // freeSpace takes the volume FreeSpace and QuotaTotalSpace takes the volume Size.
                // DriveTotalSpace and QuotaFreeSpace always stay 0.
                freeSpace = getDriveFreeSpace(drive);
                totalUserSpace = getQuotaTotalSpace(drive);
                freeUserSpace = 0;
                return;
            }

            // An unmatched drive leaves the strings null, unlike the parameterless constructor,
            // which sets them to "".
            driveLetter = null;
            driveLabel = null;
            driveDescription = null;
            driveFileSystem = null;
            driveModel = null;
            totalSpace = 0;
            freeSpace = 0;
            totalUserSpace = 0;
            freeUserSpace = 0;
        }

        public DiskDrive(string drive, ManagementObjectCollection Win32_LogicalDisks, ManagementObjectCollection Win32_DiskDrives, ManagementObjectCollection Win32_LogicalDiskToPartitions)
        {
            disks = Win32_LogicalDisks;
            diskDrives = Win32_DiskDrives;
            logicalDisks = Win32_LogicalDiskToPartitions;
            diskClass.Dispose();
            diskDriveClass.Dispose();
            logicalDisk.Dispose();

            if (this.getDriveValidity(drive))
            {
                driveLetter = drive;
                driveLabel = getDriveLabel(drive);
                driveDescription = getDriveDescription(drive);
                driveFileSystem = getDriveFileSystem(drive);
                driveModel = getDriveModel(drive);
                totalSpace = 0;
                freeSpace = getDriveFreeSpace(drive);
                totalUserSpace = getQuotaTotalSpace(drive);
                freeUserSpace = 0;

                return;
            }

            driveLetter = null;
            driveLabel = null;
            driveDescription = null;
            driveFileSystem = null;
            driveModel = null;
            totalSpace = 0;
            freeSpace = 0;
            totalUserSpace = 0;
            freeUserSpace = 0;
        }

        private bool getDriveValidity(string drive)
        {
            bool value = false;

            foreach (ManagementObject item in disks)
            {
                // The match is an exact, case-sensitive comparison with the WMI Name, for example
                // "C:".
                if ((string)item.GetPropertyValue("Name") == drive)
                {
                    value = true;
                    break;
                }
            }

            return value;
        }

        private string getDriveLabel(string drive)
        {
            string value = "";

            foreach (ManagementObject item in disks)
            {
                if ((string)item.GetPropertyValue("Name") == drive)
                {
                    value = item.GetPropertyValue("VolumeName").ToString();
                    break;
                }
            }

            return value;
        }

        private string getDriveDescription(string drive)
        {
            string value = "";

            foreach (ManagementObject item in disks)
            {
                if ((string)item.GetPropertyValue("Name") == drive)
                {
                    value = item.GetPropertyValue("Description").ToString();
                    break;
                }
            }

            return value;
        }
        
        private string getDriveFileSystem(string drive)
        {
            string value = string.Empty;

            foreach (ManagementObject item in disks)
            {
                if ((string)item.GetPropertyValue("Name") == drive)
                {
                    value = item.GetPropertyValue("FileSystem").ToString();
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// Maps a drive letter to its physical disk through Win32_LogicalDiskToPartition, then
        /// reads that disk's model. The result is "" when no mapping is found.
        /// </summary>
        private string getDriveModel(string drive)
        {
            string fullTag = "";
            int first = 0;
            string diskID = "";
            string modelNumber = string.Empty;
            
            foreach (ManagementObject item in logicalDisks)
            {
                fullTag = (string)item.GetPropertyValue("Dependent");
                // Dependent holds a path ending in DeviceID="C:". Adding 10 skips the text
                // DeviceID=" itself. Only two characters are compared, so the drive must be given
                // in the "C:" form.
                if ((first = fullTag.IndexOf("DeviceID=\"", 0, fullTag.Length)) > -1)
                {
                    first += 10;
                    if (fullTag.Substring(first, 2) == drive)
                    {
                        fullTag = (string)item.GetPropertyValue("Antecedent");
                        // Antecedent holds text such as "Disk #0, Partition #1". Adding 6 skips
                        // "Disk #" and one character is taken, which gives \\.\PHYSICALDRIVE0.
                        // That path is then matched against the Name of each Win32_DiskDrive.
                        first = fullTag.IndexOf("Disk #", 0, fullTag.Length) + 6;
                        diskID = "\\\\.\\PHYSICALDRIVE" + fullTag.Substring(first, 1);
                        break;
                    }
                }
            }

            if (diskID != "")
            {
                foreach (ManagementObject item in diskDrives)
                {
                    if ((string)item.GetPropertyValue("Name") == diskID)
                    {
                        modelNumber = (string)item.GetPropertyValue("Model");
                        break;
                    }
                }
            }

            return modelNumber;
        }

        private ulong getQuotaTotalSpace(string drive)
        {
            ulong value = 0;

            foreach (ManagementObject item in disks)
            {
                if ((string)item.GetPropertyValue("Name") == drive)
                {
                    // Convert.ToUInt64 turns a null property into 0, so a volume without a Size
                    // reports 0.
                    value = Convert.ToUInt64(item.GetPropertyValue("Size"));
                    break;
                }
            }
            return value;
        }

        private ulong getDriveFreeSpace(string drive)
        {
            ulong value = 0;

            foreach (ManagementObject item in disks)
            {
                if ((string)item.GetPropertyValue("Name") == drive)
                {
                    value = Convert.ToUInt64(item.GetPropertyValue("FreeSpace"));
                    break;
                }
            }
            return value;
        }
    }
    /// <summary>
    /// Sound, video and network adapter names, collected once at construction.
    /// </summary>
    public class HardwareInformation
    {
        private string soundCardName;
        private string[] soundCardNames;
        private string videoCardName;
        private string videoCardMemory;
        private string primaryNetworkCardName;
        private string[] networkCardNames;
        public string SoundCard { get { return soundCardName; } }
        public string[] SoundCards { get { return soundCardNames; } }
        public string VideoCard { get { return videoCardName; } }
        public string VideoCardMemory { get { return videoCardMemory; } }
        public string PrimaryNetworkCard { get { return primaryNetworkCardName; } }
        public string[] NetworkCards { get { return networkCardNames; } }

        public HardwareInformation()
        {
            soundCardName = getSoundCard();
            soundCardNames = getSoundCards();
            videoCardName = getVideoCard();
            videoCardMemory = getVideoRAM();
            primaryNetworkCardName = getPrimaryNetworkCard();
            networkCardNames = getNetworkCards();
        }

        
        private string getSoundCard()
        {
            string soundCard = "No sound cards detected";
            SelectQuery query = null;
            ManagementObjectSearcher objectSearcher = null;
            try
            {
                query = new SelectQuery("SELECT Description FROM Win32_SoundDevice");
                objectSearcher = new ManagementObjectSearcher(query);

                try
                {
                    // The last non-empty Description wins. With no devices, the default text
                    // remains.
                    foreach (ManagementObject managementObject in objectSearcher.Get())
                    {

                        foreach (PropertyData property in managementObject.Properties)
                        {
                            if (property.Value.ToString() != "")
                            {

                                soundCard = property.Value.ToString();

                            }
                        }
                    }
                }
                catch (Exception) { soundCard = "Unknown"; }
                finally
                {
                    objectSearcher.Dispose();
                }
            }
            catch (Exception) { soundCard = "No sound cards detected"; }
            finally
            {
                if (objectSearcher != null)
                    objectSearcher.Dispose();
                if (query != null)
                    query = null;
            }
            return soundCard;
        }

        private string[] getSoundCards()
        {
            string[] soundCards;
            try
            {
                ManagementClass managementClass = new ManagementClass("Win32_SoundDevice");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                soundCards = new string[managementObjectCollection.Count];
                int i = 0;
                // No devices yields a one-element placeholder array rather than an empty one.
                if (managementObjectCollection.Count <= 0)
                {
                    soundCards = new string[1];
                    soundCards[0] = "No sound cards detected";
                }
                else
                {
                    soundCards = new string[managementObjectCollection.Count];
                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        soundCards[i] = (string)managementObject.GetPropertyValue("Description");
                        i++;
                    }
                }
                managementObjectCollection.Dispose();
                managementClass.Dispose();
            }
            catch (ManagementException)
            {
                soundCards = new string[1];
                soundCards[0] = "No sound cards detected";
            }
            return soundCards;
        }

        private string getVideoCard()
        {
            string videoCard = string.Empty;

            SelectQuery selectQuery = new SelectQuery("SELECT Description FROM Win32_VideoController");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(selectQuery);
            try
            {
                foreach (ManagementObject managementObject in objectSearcher.Get())
                {

                    foreach (PropertyData property in managementObject.Properties)
                    {
                        // The empty check keeps the first controller's description, because break
                        // leaves only the inner loop.
                        if (property.Value.ToString() != "" && string.IsNullOrEmpty(videoCard))
                        {
                            
                            videoCard = property.Value.ToString();
                            break;
                            
                        }
                    }
                }
            }
            catch (Exception) { videoCard = "Unknown"; }
            finally
            {
                objectSearcher.Dispose();
            }

            return videoCard;
        }

        private string getVideoRAM()
        {
            string videoRAM = string.Empty;
            long convVal = 0;
            ManagementObjectSearcher objectSearcher = null;
            try
            {
                SelectQuery selectQuery = new SelectQuery("SELECT AdapterRAM FROM Win32_VideoController");
                objectSearcher = new ManagementObjectSearcher(selectQuery);

                foreach (ManagementObject managementObject in objectSearcher.Get())
                {

                    foreach (PropertyData property in managementObject.Properties)
                    {
                        // A null AdapterRAM makes ToString throw, and the catch below reports the
                        // integrated-controller text.
                        if (property.Value.ToString() != "" && property.Value.ToString() != null)
                        {

                            videoRAM = property.Value.ToString();
                            convVal = Convert.ToInt64(videoRAM);
                            // Bytes are truncated to MB, so 1,073,741,824 bytes gives 1024 MB.
                            // When there are several controllers, the last one wins.
                            convVal = (convVal / 1024) / 1024;
                            videoRAM = convVal.ToString() + " MB";
                        }
                    }
                }
            }
            catch (Exception) { videoRAM = "Unknown (May indicate integrated controller)"; }
            finally
            {
                if (objectSearcher != null)
                    objectSearcher.Dispose();
            }
            return videoRAM;
        }

        private string getPrimaryNetworkCard()
        {
            string card = string.Empty;

            ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();

            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                if ((string)managementObject.GetPropertyValue("DeviceID") == "1")
                {
                    card = (string)managementObject.GetPropertyValue("Description");
                }
            }
            managementClass.Dispose(); managementObjectCollection.Dispose();

            return card;
        }

        private string[] getNetworkCards()
        {
            string[] cards;
            try
            {
                ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapter");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                // One slot per adapter instance, including adapters whose Description is null.
                // Only ManagementException is turned into the placeholder.
                cards = new string[managementObjectCollection.Count];
                int i = 0;
                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    cards[i] = (string)managementObject.GetPropertyValue("Description");
                    i++;
                }
                managementClass.Dispose();
                managementObjectCollection.Dispose();
            }
            catch (ManagementException)
            {
                cards = new string[1];
                cards[0] = "No networks cards found";
            }
            return cards;
        }
    }
}

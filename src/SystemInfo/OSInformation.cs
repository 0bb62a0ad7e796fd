using System;
using System.Text;
using System.Management; // to get OS info
using System.Runtime.InteropServices; // for structures
using System.Diagnostics;
using System.Windows.Forms;


namespace SystemInfo
{
    #region OSInformation class

    /// <summary>
    /// Get operating system information.
    /// </summary>
    public class OSInformation
    {
        #region Unmanaged structures and enums

        /// <summary>
        /// Unmanaged version information structure for Win9x systems.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct OSVERSIONINFO
        {
            /// <summary>
            /// Size of this structure, in bytes.
            /// </summary>
            public int dwOSVersionInfoSize;
            /// <summary>
            /// Major version.
            /// </summary>
            public int dwMajorVersion;
            /// <summary>
            /// Minor version.
            /// </summary>
            public int dwMinorVersion;
            /// <summary>
            /// Build number.
            /// </summary>
            public int dwBuildNumber;
            /// <summary>
            /// Platform ID value
            /// </summary>
            public int dwPlatformId;
            /// <summary>
            /// Service pack version.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        /// <summary>
        /// Unmanaged version information structure for Win32 systems.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct OSVERSIONINFOEX
        {
            /// <summary>
            /// Size of this structure, in bytes.
            /// </summary>
            public int dwOSVersionInfoSize;
            /// <summary>
            /// Major version.
            /// </summary>
            public int dwMajorVersion;
            /// <summary>
            /// Minor version.
            /// </summary>
            public int dwMinorVersion;
            /// <summary>
            /// Build number.
            /// </summary>
            public int dwBuildNumber;
            /// <summary>
            /// Platform ID value
            /// </summary>
            public int dwPlatformId;
            /// <summary>
            /// Service pack version.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            /// <summary>
            /// Low word of the highest Service Pack version installed.
            /// </summary>
            public ushort wServicePackMajor;
            /// <summary>
            /// High word of the highest Service Pack version installed.
            /// </summary>
            public ushort wServicePackMinor;
            /// <summary>
            /// Bitmask that identifies the product suites available on the system.
            /// </summary>
            public ushort wSuiteMask;
            /// <summary>
            /// Any additional information about the system. Currently this is 
            /// the only type available... so I'll use this.
            /// </summary>
            public byte wProductType;
            /// <summary>
            /// This value is no longer used, but remains because I am using this to
            /// define other structures...
            /// </summary>
            public byte wReserved;
        }

        /// <summary>
        /// Product suites that may be available on the system.
        /// </summary>
        public enum SUITE_TYPE
        {
            /// <summary>
            /// Microsoft Small Business Server was once installed on 
            /// this system, but may have been upgraded to another version 
            /// of Windows.
            /// </summary>
            SmallBusiness = 0, //VER_SUITE_SMALLBUSINESS
            /// <summary>
            /// Windows Server 2008 Enterprise, Windows Server 2003, 
            /// Enterprise Edition, or Windows 2000 Advanced Server 
            /// is installed.
            /// </summary>
            Enterprise = 1, //VER_SUITE_ENTERPRISE
            /// <summary>
            /// Microsoft Back Office components are installed.
            /// </summary>
            BackOffice = 2, //VER_SUITE_BACKOFFICE
            /// <summary>
            /// Communications are supported.
            /// </summary>
            CommunicationsServer = 3, //VER_SUITE_COMMUNICATIONS
            /// <summary>
            /// Terminal Services are supported.
            /// </summary>
            TerminalServer = 4, //VER_SUITE_TERMINAL
            /// <summary>
            /// Microsoft Small Business Server is installed with 
            /// the restrictive client license in force.
            /// </summary>
            SmallBusinessRestricted = 5, //VER_SUITE_SMALLBUSINESS_RESTRICTED
            /// <summary>
            /// Windows XP Embedded is installed.
            /// </summary>
            EmbeddedNT = 6, //VER_SUITE_EMBEDDEDNT   
            /// <summary>
            /// Windows Server 2008 Datacenter, Windows Server 2003,
            /// Datacenter Edition, or Windows 2000 Datacenter Server
            /// is installed.
            /// </summary>
            DataCenter = 7, //VER_SUITE_DATACENTER
            /// <summary>
            /// Remote Desktop is supported, but only one interactive 
            /// session is supported. This flag is set unless the system 
            /// is running in application server mode.
            /// </summary>
            SingleUserTS = 8, //VER_SUITE_SINGLEUSERTS
            /// <summary>
            /// Windows XP Personal is installed.
            /// </summary>
            Personal = 9, //VER_SUITE_PERSONAL
            /// <summary>
            /// Windows Server 2008 Web Edition, Windows Server 2003,
            /// Web Edition, or Windows 2000 Server is installed.
            /// </summary>
            Blade = 10, //VER_SUITE_BLADE
            /// <summary>
            /// Windows XP Embedded is installed with the 
            /// embedded restrictive client license in force.
            /// </summary>
            EmbeddedRestricted = 11, //VER_SUITE_EMBEDDED_RESTRICTED
            /// <summary>
            /// Microsoft Windows XP Embedded: Security Appliance
            /// edition is installed.
            /// </summary>
            SecurityAppliance = 12, //VER_SUITE_SECURITY_APPLIANCE
            /// <summary>
            /// The maximum suite value (This is not an actual suite, but used in the
            /// enum to simplify iterations in string processing)
            /// </summary>
            MaxSuiteType = 13
        }

        #region Const definitions

        /// <summary>
        /// Server version.
        /// </summary>
        private const uint VER_SERVER_NT = 0x80000000;
        /// <summary>
        /// Workstation version.
        /// </summary>
        private const int VER_WORKSTATION_NT = 0x40000000;
        /// <summary>
        /// This is Small Business version
        /// </summary>
        private const int VER_SUITE_SMALLBUSINESS = 0x0001;
        /// <summary>
        /// This is Enterprise version
        /// </summary>
        private const int VER_SUITE_ENTERPRISE = 0x0002;
        /// <summary>
        /// This is BackOffice version
        /// </summary>
        private const int VER_SUITE_BACKOFFICE = 0x0004;
        /// <summary>
        /// Communications are supported.
        /// </summary>
        private const int VER_SUITE_COMMUNICATIONS = 0x0008;
        /// <summary>
        /// Terminal Services are supported.
        /// </summary>
        private const int VER_SUITE_TERMINAL = 0x0010;
        /// <summary>
        /// The Small Business Restricted.
        /// </summary>
        private const int VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x0020;
        /// <summary>
        /// Windows XP Embedded
        /// </summary>
        private const int VER_SUITE_EMBEDDEDNT = 0x0040;
        /// <summary>
        /// This is DataCenter version.
        /// </summary>
        private const int VER_SUITE_DATACENTER = 0x0080;
        /// <summary>
        /// Remote desktop support, but in single session
        /// </summary>
        private const int VER_SUITE_SINGLEUSERTS = 0x0100;
        /// <summary>
        /// Windows XP or newer Personal Edition
        /// </summary>
        private const int VER_SUITE_PERSONAL = 0x0200;
        /// <summary>
        /// This is blade version.
        /// </summary>
        private const int VER_SUITE_BLADE = 0x0400;
        /// <summary>
        /// Suite flag bits in the wSuiteMask of OSVERSIONINFOEX. Each value is a single bit, so
        /// several can be set at once and they are tested with a bitwise AND, not by equality.
        /// </summary>
        private const int VER_SUITE_EMBEDDED_RESTRICTED = 0x0800;
        private const int VER_SUITE_SECURITY_APPLIANCE = 0x1000;

        #endregion 

        #endregion

        #region Win32 API Calls

        /// <summary>
        /// Retrieves information about the current operating system
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

        /// <summary>
        /// Retrieves the milliseconds since the system was started
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern ulong GetTickCount64();

        #endregion

        #region Local variables

        /// <summary>
        /// True only when the GetVersionEx call in the constructor succeeded. Until it has run,
        /// this is false, so code reading osvi must check it first.
        /// </summary>
        private bool hasOSVI;
        private string operatingSystem;
        /// <summary>
        /// Filled by GetVersionEx in the constructor. Its fields are meaningful only when hasOSVI
        /// is true.
        /// </summary>
        OSVERSIONINFOEX osvi;
        private string osProductEdition;
        private PlatformID osPlatform;
        private System.Version osVersion;
        private string versionString;
        private string build;
        private string servicePack;
        private DateTime installDate;
        private string registeredUser;
        private string registeredOrganization;
        private string serialNumber;
        private string uptime;
        private string uptimeFromEventLog;
        private DateTime lastBootFromEventLog;
        /// <summary>
        /// One snapshot of Win32_OperatingSystem instances taken in the constructor. Every
        /// WMI-based getter in this class iterates this same collection rather than querying again.
        /// </summary>
        ManagementObjectCollection Win32_OperatingSystemProperties;
        /// <summary>
        /// Created when the object is constructed, before the constructor body runs, so
        /// GetInstances can be called on it straight away.
        /// </summary>
        ManagementClass Win32_OperatingSystem = new ManagementClass("Win32_OperatingSystem");

        #endregion

        #region Properties

        /// <summary>
        /// Get the operating system type.
        /// </summary>
        public string OperatingSystem
        {
            get { return operatingSystem; }
        }
        /// <summary>
        /// Get the operating system product edition name
        /// </summary>
        /// <example>
        /// Home Edition, Professional, Enterprise Edition etc.
        /// </example>
        public string ProductEdition
        {
            get { return osProductEdition; }
        }
        /// <summary>
        /// Get the operating system platform:
        /// <list type="bullet">
        /// <item>
        /// <term>Win32s</term>
        /// <description>Win32s on Windows 3.1</description>
        /// </item>
        /// <item>
        /// <term>Win32Windows</term>
        /// <description>Win32 on Windows 98</description>
        /// </item>
        /// <item>
        /// <term>Win32NT</term>
        /// <description>Win32 on Windows NT</description>
        /// </item>
        /// <item>
        /// <term>WinCE</term>
        /// <description>Windows CE</description>
        /// </item>
        /// </list>
        /// </summary>
        public PlatformID Platform
        {
            get { return osPlatform; }
        }
        /// <summary>
        /// Get the operating system Version object.
        /// </summary>
        public System.Version Version
        {
            get { return osVersion; }
        }
        /// <summary>
        /// Get the operating system version string.
        /// </summary>
        public string VersionString
        {
            get { return versionString; }
        }
        /// <summary>
        /// Get the build lab information of the operating system.
        /// </summary>
        public string Build
        {
            get { return build; }
        }
        /// <summary>
        /// Get the service pack information of the operating system.
        /// </summary>
        public string ServicePack
        {
            get { return servicePack; }
        }
        /// <summary>
        /// Get the date that the operating system was installed on the system
        /// </summary>
        public DateTime InstallDate
        {
            get { return installDate; }
        }
        /// <summary>
        /// Get the registered user's name for the operating system.
        /// </summary>
        public string RegisteredUser
        {
            get { return registeredUser; }
        }
        /// <summary>
        /// Get the registered organization for the operating system.
        /// </summary>
        /// <remarks>
        /// This operation may not return a value, however, as this value
        /// is not always configured, and may be missing.
        /// </remarks>
        public string RegisteredOrganization
        {
            get { return registeredOrganization; }
        }
        /// <summary>
        /// Get the operating system serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
        }
        /// <summary>
        /// Get the system up time.
        /// </summary>
        public string Uptime
        {
            get { return uptime; }
        }
        /// <summary>
        /// Get the last system start time from the System Event Log
        /// </summary>
        public string UptimeFromEventLog
        {
            get { return uptimeFromEventLog; }
        }
        /// <summary>
        /// A System.DateTime instance for the last boot time according
        /// to the System Event Log.
        /// </summary>
        public DateTime LastBootFromEventLog
        {
            get { return lastBootFromEventLog; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Fill-up class properties.
        /// </summary>
        public OSInformation()
        {
            // This has to run first, because the service pack, install date, user, organisation
            // and serial getters all enumerate this collection.
            Win32_OperatingSystemProperties = Win32_OperatingSystem.GetInstances();

            // getOS runs before GetVersionEx has filled osvi, so hasOSVI is still false here and
            // the Win9x branches never copy szCSDVersion. Whatever it writes to osProductEdition
            // is overwritten a few lines below anyway.
            operatingSystem = getOS();
            osvi = new OSVERSIONINFOEX();
            // GetVersionEx reads dwOSVersionInfoSize to tell which structure it was given, so the
            // size must be set before the call. Marshal.SizeOf measures the marshalled layout,
            // including the 128-character ANSI buffer.
            osvi.dwOSVersionInfoSize = Marshal.SizeOf(osvi);
            //If 0, we failed
            hasOSVI = GetVersionEx(ref osvi);
            
            // Runs after getOS, so this result replaces anything getOS stored in osProductEdition.
            osProductEdition = getProductEdition();
            osPlatform = getOSPlatform();
            osVersion = getOSVersion();
            versionString = getOSVersionString();
            build = getBuildLab();
            servicePack = getServicePack();
            try
            {
                // The install-date parsing can throw on a short or unexpected string.
                // DateTime.MinValue then stands for "unknown", so callers must treat MinValue as
                // no date.
                installDate = getOSInstallDate();
            }
            catch
            {
                installDate = DateTime.MinValue;
            }
            registeredUser = getRegisteredUser();
            registeredOrganization = getRegisteredCompany();
            serialNumber = getOSSerialNumber();
            uptime = getUptime();
            // The event-log boot time must be set before getUptimeFromEventLog, which reuses it as
            // a cache and only reads the log again when it is still MinValue.
            lastBootFromEventLog = getBootDateTimeFromEventLog();
            uptimeFromEventLog = getUptimeFromEventLog();
            // Every getter that reads the snapshot has run, so its WMI resources are released.
            Win32_OperatingSystemProperties.Dispose();
            Win32_OperatingSystem.Dispose();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Get the operating system type.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use OSVersionInformation")]
        private string getOS()
        {
            // Revision is read here but never used in the decision below.
            PlatformID pid = System.Environment.OSVersion.Platform;
            int major = System.Environment.OSVersion.Version.Major;
            int minor = System.Environment.OSVersion.Version.Minor;
            int revision = System.Environment.OSVersion.Version.Revision;
            int build = System.Environment.OSVersion.Version.Build;
            string s = string.Empty;

            // Only Win32Windows and Win32NT are matched. Any other platform returns an empty
            // string, not "Unknown Windows Version".
            switch (pid)
            {
                case PlatformID.Win32Windows:
                    {
                        // For Win32Windows the minor version alone decides the name: 0, 10 and 90
                        // map to 95, 98 and Me. Any other minor value leaves the string empty.
                        switch (minor)
                        {
                            case 0:
                                s = "Windows 95";
                                if (hasOSVI)
                                {
                                    osProductEdition = osvi.szCSDVersion;
                                }
                                break;
                            case 10:
                                // Windows 98 Second Edition is build 2222 ("2222 A"); the first
                                // edition is build 1998.
                                if (build == 2222)
                                {
                                    s = "Windows 98 Second Edition";
                                }
                                else
                                {
                                    s = "Windows 98";
                                }
                                if (hasOSVI)
                                {
                                    osProductEdition = osvi.szCSDVersion;
                                }
                                break;
                            case 90:
                                s = "Windows Me";
                                break;
                        }
                        break;
                    }
                case PlatformID.Win32NT:
                    {
                        // Major versions 4, 5, 6 and 10 are recognised. Major 5 with a minor other
                        // than 0, 1 or 2 leaves the string empty; any other version becomes
                        // "Unknown Windows Version".
                        switch (major)
                        {
                            case 4: // Windows NT 4.0
                                s = "Windows NT";
                                break;
                            case 5: // Windows 2000 or Windows XP or Windows Server 2003
                                switch (minor)
                                {
                                    case 0: // Windows 2000
                                        s = "Windows 2000";
                                        break;
                                    case 1: // Windows XP
                                        s = "Windows XP";
                                        break;
                                    case 2: // Windows Server 2003
                                        s = "Windows Server 2003";
                                        break;
                                }
                                break;
                            case 6:
                                switch (minor)
                                {
                                    case 0:
                                        s = "Windows Vista or Longhorn Server";
                                        break;
                                    case 1:
                                        s = "Windows 7 or Server 2008 R2";
                                        break;
                                    case 2:
                                        s = "Windows 8 or Server 2012";
                                        break;
                                    case 3:
                                        s = "Windows 8.1 or Server 2012 R2";
                                        break;
                                    default:
                                        s = "Unknown Windows Version";
                                        break;
                                }
                                break;
                            case 10:
                                s = "Windows 10 or later";
                                break;
                            default:
                                s = "Unknown Windows Version";
                                break;
                        }
                        break;
                    }
            }
            return s;
        }
        /// <summary>
        /// Returns the OS product edition of the current operating system
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use OSVersionInformation")]
        private string getProductEdition()
        {
            // This local struct shadows the field of the same name and makes a second GetVersionEx
            // call. The field and hasOSVI are left untouched.
            OSVERSIONINFOEX osvi = new OSVERSIONINFOEX();
            osvi.dwOSVersionInfoSize = Marshal.SizeOf(osvi);

            // Try to call GetVersionEx using the OSVERSIONINFOEX structure,
            // which Windows 2000 and later recognizes.
            if (!GetVersionEx(ref osvi))
            {
                return "Unknown Product Edition";
            }

            // The values are raw hex, not edition names. For example, product type 1 with suite
            // mask 0x100 gives "Product Type=1, SuiteMask=100".
            return "Product Type=" +
                osvi.wProductType.ToString("x") + ", SuiteMask=" + osvi.wSuiteMask.ToString("x");
        }

        /// <summary>
        /// Returns the OSPlatform for the current operating system.
        /// </summary>
        /// <returns></returns>
        private PlatformID getOSPlatform()
        {
            return System.Environment.OSVersion.Platform;
        }

        /// <summary>
        /// OSVersion for the current operating system.
        /// </summary>
        /// <returns></returns>
        private System.Version getOSVersion()
        {
            return System.Environment.OSVersion.Version;
        }
        /// <summary>
        /// Get an OSVersion-formated string.
        /// </summary>
        /// <returns></returns>
        private string getOSVersionString()
        {
            int major = System.Environment.OSVersion.Version.Major;
            int minor = System.Environment.OSVersion.Version.Minor;
            int revision = System.Environment.OSVersion.Version.Revision;
            int build = System.Environment.OSVersion.Version.Build;
            // The order is major.minor.build.revision, which matches the order of System.Version's
            // ToString. For example 6, 1, 7601, 65536 gives "6.1.7601.65536".
            return major + "." + minor + "." + build + "." + revision;
        }

        /// <summary>
        /// Returns the OS build information of the current operating system
        /// </summary>
        [Obsolete("Use OSVersionInformation")]
        private string getBuildLab()
        {
            string s = string.Empty;
            Microsoft.Win32.RegistryKey regKeyCurrentVersion = null;

            try
            {
                // The key is opened by its whole path, so it is the only key to close in finally.
                // A missing key returns null, and the next call then throws, which is caught
                // below.
                regKeyCurrentVersion = Microsoft.Win32.Registry.LocalMachine;
                regKeyCurrentVersion = regKeyCurrentVersion.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                // A missing BuildLab value makes GetValue return null, and ToString then throws,
                // which ends up as "Unknown".
                s = regKeyCurrentVersion.GetValue("BuildLab").ToString();
            }
            catch (Exception)
            {
                // The finally block still runs after this return and closes the key if it was
                // opened.
                return "Unknown";
            }
            finally
            {
                //close the registry keys
                if (regKeyCurrentVersion != null)
                {
                    regKeyCurrentVersion.Close();
                }
            }

            return s;
        }

        /// <summary>
        /// Returns the OS service pack version, if there is one, for the current OS.
        /// </summary>
        /// <returns>Name of service pack installed, or string.Empty if none.</returns>
        [Obsolete("Use OSVersionInformation")]
        private string getServicePack()
        {
            string servPack = string.Empty;
            // The first instance with a non-empty CSDVersion wins. A null property value converts
            // to an empty string, so an instance without a service pack does not stop the search.
            foreach (ManagementObject mo in Win32_OperatingSystemProperties)
            {
                servPack = Convert.ToString(mo.GetPropertyValue("CSDVersion"));
                if (servPack != "") break;
            }
            return servPack;
        }

        /// <summary>
        /// Returns the install date of the operating system.
        /// </summary>
        private DateTime getOSInstallDate()
        {
            DateTime dateTime = DateTime.MinValue;
            string s = string.Empty;
            
            // When the collection is empty, MinValue's culture-dependent ToString text is fed into
            // the same parsing as a WMI date below. Whether that parses depends on the current
            // culture's date format.
            if (Win32_OperatingSystemProperties.Count > 0)
            {
                foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    // No break here, so the last instance's value is used, unlike the other
                    // getters, which stop at the first non-empty value.
                    s = Convert.ToString(mo.GetPropertyValue("InstallDate"));
                }
            }
            else
            {
                DateTime dt = DateTime.MinValue;
                s = dt.ToString();
            }

            if (!string.IsNullOrEmpty(s))
            {
                // WMI returns dates in the CIM format yyyymmddHHMMSS.mmmmmm+UUU, so this
                // rearranges the first eight characters into MM/dd/yyyy for the invariant culture.
                // For example "20090315..." becomes "03/15/2009". A string shorter than 8
                // characters throws here, and the constructor catches it.
                s = s.Substring(4, 2) + "/"
                    + s.Substring(6, 2) + "/"
                    + s.Substring(0, 4);
                dateTime = Convert.ToDateTime(s, System.Globalization.CultureInfo.InvariantCulture);
            }

            return dateTime;
        }
        
        /// <summary>
        /// Get the registered user of this operating system
        /// </summary>
        /// <returns></returns>
        private string getRegisteredUser()
        {
            string user = string.Empty;
            try
            {
                foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    // Only a ManagementException is turned into the fallback text. An empty
                    // collection returns an empty string, not "No registered user".
                    user = Convert.ToString(mo.GetPropertyValue("RegisteredUser"));
                    if (user != "") break;
                }
            }
            catch (ManagementException)
            {
                user = "No registered user";
            }
            return user;
        }

        /// <summary>
        /// Get the registered company of this operating system 
        /// </summary>
        /// <returns></returns>
        private string getRegisteredCompany()
        {
            string company = string.Empty;
            try
            {
            foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    // The Organization property is often blank, in which case every instance is
                    // tried and an empty string is returned.
                    company = Convert.ToString(mo.GetPropertyValue("Organization"));
                    if (company != "") break;
                }
            }
            catch (ManagementException)
            {
                company = "No registered company";
            }

            return company;
        }

        /// <summary>
        /// Get the operating system serial number
        /// </summary>
        /// <returns></returns>
        private string getOSSerialNumber()
        {
            string serial = string.Empty;

            try
            {
                foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    // The first non-empty SerialNumber wins. Any exception other than
                    // ManagementException reaches the constructor, which does not catch it.
                    serial = Convert.ToString(mo.GetPropertyValue("SerialNumber"));
                    if (serial != "") break;
                }
            }
            catch (ManagementException)
            {
                serial = "No serial number found";
            }
            return serial;
        }

        /// <summary>
        /// Get the last boot time from the System Event Log.
        /// This method reads the entries of the System Event Log from the newest,
        /// searching for the first one of Source "EventLog" with an event ID of 6009,
        /// an informational entry written at each boot.
        /// </summary>
        /// <returns>
        /// DateTime that represents the precise time of the last boot
        /// as explained above. This value is used to calculate the uptime.
        /// </returns>
        private DateTime getBootDateTimeFromEventLog()
        {
            DateTime lastBoot = DateTime.MinValue;
            EventLog eventLog = null;
            
            try
            {
                // There is no catch block, so a failure to open or read the System log, such as
                // lacking permission, propagates out of the constructor.
                eventLog = new EventLog("System");
                
                int logCount = eventLog.Entries.Count;
                // The loop walks from the newest entry down and stops at the first match. Entries
                // is re-read on every access, so a log that changes while this runs can shift the
                // indexes.
                for (int i = eventLog.Entries.Count - 1; i >= 0; i--)
                {
                    // The mask clears the top two bits of InstanceId, which hold the severity,
                    // leaving the event code. That way 6009 matches however the severity bits are
                    // set. If no entry matches, MinValue is returned, meaning unknown.
                    if ((eventLog.Entries[i].InstanceId & 0x3FFFFFFF) == 6009
                        && eventLog.Entries[i].Source == "EventLog"
                        && eventLog.Entries[i].EntryType == EventLogEntryType.Information)
                    {
                        lastBoot = eventLog.Entries[i].TimeGenerated;
                        break;
                    }
                }
            }
            finally
            {
                if (eventLog != null)
                {
                    eventLog.Close();
                    // Dispose follows Close so that the handle and the component are both released
                    // even if an exception ended the loop early.
                    eventLog.Dispose();
                    eventLog = null;
                }
            }

            return lastBoot;
        }

        /// <summary>
        /// Formats uptime value from the event log into a string for printing.
        /// </summary>
        /// <returns>Uptime from the event log, formatted string.</returns>
        private string getUptimeFromEventLog()
        {
            string elapsedTimeString = "Unknown";
            DateTime lastBoot = DateTime.MinValue;

            // cache hit
            if(lastBootFromEventLog != DateTime.MinValue) {
                lastBoot = lastBootFromEventLog;
            } else {
                // cache miss
                lastBoot = this.getBootDateTimeFromEventLog();
            }
            if (lastBoot != DateTime.MinValue)
            {
                StringBuilder elapsedTime = new StringBuilder();
                // This is measured against the local clock at construction time, and the string is
                // not refreshed afterwards. TimeGenerated is local time, so both sides of the
                // subtraction use the same clock.
                TimeSpan ts = DateTime.Now - lastBoot;
                // Singular wording is used only for exactly 1. Both 0 and more than 1 take the
                // plural, so a TimeSpan of 1 day, 0 hours, 5 minutes, 1 second reads "1 day, 0
                // hours, 5 minutes, 1 second".
                if (ts.Days > 1 || ts.Days == 0) {
                    elapsedTime.Append(ts.Days + " days, ");
                } else {
                    elapsedTime.Append(ts.Days + " day, ");
                }
                if (ts.Hours > 1 || ts.Hours == 0) {
                    elapsedTime.Append(ts.Hours + " hours, ");
                } else {
                    elapsedTime.Append(ts.Hours + " hour, ");
                }
                if (ts.Minutes > 1 || ts.Minutes == 0) {
                    elapsedTime.Append(ts.Minutes + " minutes, ");
                } else {
                    elapsedTime.Append(ts.Minutes + " minute, ");
                }
                if (ts.Seconds > 1 || ts.Seconds == 0) {
                    elapsedTime.Append(ts.Seconds + " seconds");
                } else {
                    elapsedTime.Append(ts.Seconds + " second");
                }

                // StringBuilder.ToString never returns null, so this test always passes.
                if (elapsedTime.ToString() != null) { elapsedTimeString = elapsedTime.ToString(); }
                elapsedTime = null;
            }
            return elapsedTimeString;
        }

        /// <summary>
        /// Returns the uptime of the current OS since it was booted
        /// </summary>
        private string getUptime()
        {
            string uptime;
            string sYears = "";
            string sDays = "";
            string sHours = "";
            string sMinutes = "";
            string sSeconds = "";
            
            double dblMS;
            // A "year" here is a fixed 365 days in milliseconds, 31,536,000,000. It is kept as a
            // double because the integer product would overflow an int.
            double dblYears = (1000d * 60 * 60 * 24) * 365;
            double dblHours = 1000 * 60 * 60;
            double dblMinutes = 1000 * 60;
            double dblSeconds = 1000;
            ulong ulDays;
            uint ulYears;
            byte hours, minutes, seconds;
            short milliseconds;
            // GetTickCount64 counts the milliseconds since the start in 64 bits, so it does not
            // wrap after 49.7 days as the 32-bit Environment.TickCount does.
            ulong lMsTicks = GetTickCount64();
            // Each step divides the remainder by the next unit and subtracts what was used. For
            // example, 90,061,001 ms gives 1 day, 1 hour, 1 minute, 1 second and 1 ms left over.
            ulYears = (uint)(lMsTicks / dblYears);
            dblMS = lMsTicks - (ulYears * dblYears);

            ulDays = (uint)(dblMS / (dblHours * 24));
            dblMS = dblMS - (ulDays * (dblHours * 24));

            hours = (byte)(dblMS / dblHours);
            dblMS -= hours * dblHours;

            minutes = (byte)(dblMS / dblMinutes);
            dblMS -= minutes * dblMinutes;

            seconds = (byte)(dblMS / dblSeconds);
            dblMS -= seconds * dblSeconds;

            // The leftover milliseconds are computed but never included in the result.
            milliseconds = (short)dblMS;

            if (ulYears > 0) {
                if (ulYears > 1) {
                    sYears = ulYears + " years, ";
                } else {
                    sYears = ulYears + " year, ";

                }
            } else {
                sYears = "";
            }
            if (ulDays > 0) {
                if (ulDays > 1) {
                    sDays = ulDays + " days, ";
                } else {
                    sDays = ulDays + " day, ";

                }
            } else {
                // Days are always shown, even when zero, while years, hours, minutes and seconds
                // are left out when they are zero. For example, 61,000 ms gives "0 days, 1 minute,
                // 1 second".
                sDays = "0 days, ";
            }
            if (hours > 0) {
                if (hours > 1) {
                    sHours = hours + " hours, ";
                } else {
                    sHours = hours + " hour, ";

                }
            } else {
                sHours = "";
            }
            if (minutes > 0) {
                if (minutes > 1) {
                    sMinutes = minutes + " minutes, ";
                } else {
                    sMinutes = minutes + " minute, ";

                }
            } else {
                sMinutes = "";
            }
            if (seconds > 0) {
                if (seconds > 1) {
                    // The leading space, together with the trailing ", " from the minutes part,
                    // produces a double space before the seconds.
                    sSeconds = " " + seconds + " seconds";
                } else {
                    sSeconds = " " + seconds + " second";

                }
            } else {
                sSeconds = "";
            }
            uptime = sYears + sDays + sHours + sMinutes + sSeconds;
            return uptime;
        }

        #endregion
    }

    #endregion
}

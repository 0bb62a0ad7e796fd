/*
 * Collects a description of the running Windows installation: its name, edition, service pack,
 * build lab string, install date, registered user and organization, serial number, and two uptime
 * figures. All of the work happens at construction. OSInformation fetches the
 * Win32_OperatingSystem WMI instances once and builds an OSVersionInformation. Private getters,
 * which all enumerate that shared instance collection, then fill each field, and the collection is
 * disposed afterwards, so the properties return only values cached at that moment.
 * OSVersionInformation combines Environment.OSVersion with GetVersionEx, GetProductInfo,
 * GetSystemMetrics and the registry to choose the name and edition strings. One uptime comes from
 * GetTickCount64; the other is measured from the most recent matching entry in the System event
 * log.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;


/// <summary>
/// Every value is read once, in the constructor, and each property returns the cached field. A
/// long-lived instance therefore reports uptime as of its creation, not as of the property call.
/// </summary>
public class OSInformation
{
    #region CONSTANTS

    /// <summary>
    /// Numeric codes compared against the Win32 version API results. The nested
    /// OSVersionInformation uses these outer private constants in its comparisons and switch cases,
    /// which a nested class is allowed to reach.
    /// </summary>
    const int VER_NT_WORKSTATION = 1;
    const int VER_NT_DOMAIN_CONTROLLER = 2;
    const int VER_NT_SERVER = 3;
    const int VER_SUITE_SMALLBUSINESS = 1;
    const int VER_SUITE_ENTERPRISE = 2;
    const int VER_SUITE_BACKOFFICE = 4;
    const int VER_SUITE_COMMUNICATIONS = 8;
    const int VER_SUITE_TERMINAL = 16;
    const int VER_SUITE_SMALLBUSINESS_RESTRICTED = 32;
    const int VER_SUITE_EMBEDDEDNT = 64;
    const int VER_SUITE_DATACENTER = 128;
    const int VER_SUITE_SINGLEUSERTS = 256;
    const int VER_SUITE_PERSONAL = 512;
    const int VER_SUITE_BLADE = 1024;
    const int VER_SUITE_EMBEDDED_RESTRICTED = 2048;
    const int VER_SUITE_SECURITY_APPLIANCE = 4096;
    const int VER_SUITE_STORAGE_SERVER = 8192;
    const int VER_SUITE_COMPUTE_SERVER = 16384;
    const int PRODUCT_UNDEFINED = 0x00000000;
    const int PRODUCT_ULTIMATE = 0x00000001;
    const int PRODUCT_HOME_BASIC = 0x00000002;
    const int PRODUCT_HOME_PREMIUM = 0x00000003;
    const int PRODUCT_ENTERPRISE = 0x00000004;
    const int PRODUCT_HOME_BASIC_N = 0x00000005;
    const int PRODUCT_BUSINESS = 0x00000006;
    const int PRODUCT_STANDARD_SERVER = 0x00000007;
    const int PRODUCT_DATACENTER_SERVER = 0x00000008;
    const int PRODUCT_SMALLBUSINESS_SERVER = 0x00000009;
    const int PRODUCT_ENTERPRISE_SERVER = 0x0000000A;
    const int PRODUCT_STARTER = 0x0000000B;
    const int PRODUCT_DATACENTER_SERVER_CORE = 0x0000000C;
    const int PRODUCT_STANDARD_SERVER_CORE = 0x0000000D;
    const int PRODUCT_ENTERPRISE_SERVER_CORE = 0x0000000E;
    const int PRODUCT_ENTERPRISE_SERVER_IA64 = 0x0000000F;
    const int PRODUCT_BUSINESS_N = 0x00000010;
    const int PRODUCT_WEB_SERVER = 0x00000011;
    const int PRODUCT_CLUSTER_SERVER = 0x00000012;
    const int PRODUCT_HOME_SERVER = 0x00000013;
    const int PRODUCT_STORAGE_EXPRESS_SERVER = 0x00000014;
    const int PRODUCT_STORAGE_STANDARD_SERVER = 0x00000015;
    const int PRODUCT_STORAGE_WORKGROUP_SERVER = 0x00000016;
    const int PRODUCT_STORAGE_ENTERPRISE_SERVER = 0x00000017;
    const int PRODUCT_SERVER_FOR_SMALLBUSINESS = 0x00000018;
    const int PRODUCT_SMALLBUSINESS_SERVER_PREMIUM = 0x00000019;
    const int PRODUCT_HOME_PREMIUM_N = 0x0000001A;
    const int PRODUCT_ENTERPRISE_N = 0x0000001B;
    const int PRODUCT_ULTIMATE_N = 0x0000001C;
    const int PRODUCT_WEB_SERVER_CORE = 0x0000001D;
    const int PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT = 0x0000001E;
    const int PRODUCT_MEDIUMBUSINESS_SERVER_SECURITY = 0x0000001F;
    const int PRODUCT_MEDIUMBUSINESS_SERVER_MESSAGING = 0x00000020;
    const int PRODUCT_SERVER_FOUNDATION = 0x00000021;
    const int PRODUCT_HOME_PREMIUM_SERVER = 0x00000022;
    const int PRODUCT_SERVER_FOR_SMALLBUSINESS_V = 0x00000023;
    const int PRODUCT_STANDARD_SERVER_V = 0x00000024;
    const int PRODUCT_DATACENTER_SERVER_V = 0x00000025;
    const int PRODUCT_ENTERPRISE_SERVER_V = 0x00000026;
    const int PRODUCT_DATACENTER_SERVER_CORE_V = 0x00000027;
    const int PRODUCT_STANDARD_SERVER_CORE_V = 0x00000028;
    const int PRODUCT_ENTERPRISE_SERVER_CORE_V = 0x00000029;
    const int PRODUCT_HYPERV = 0x0000002A;
    const int PRODUCT_STORAGE_EXPRESS_SERVER_CORE = 0x0000002B;
    const int PRODUCT_STORAGE_STANDARD_SERVER_CORE = 0x0000002C;
    const int PRODUCT_STORAGE_WORKGROUP_SERVER_CORE = 0x0000002D;
    const int PRODUCT_STORAGE_ENTERPRISE_SERVER_CORE = 0x0000002E;
    const int PRODUCT_STARTER_N = 0x0000002F;
    const int PRODUCT_PROFESSIONAL = 0x00000030;
    const int PRODUCT_PROFESSIONAL_N = 0x00000031;
    const int PRODUCT_STARTER_E = 0x00000042;
    const int PRODUCT_HOME_BASIC_E = 0x00000043;
    const int PRODUCT_HOME_PREMIUM_E = 0x00000044;
    const int PRODUCT_PROFESSIONAL_E = 0x00000045;
    const int PRODUCT_ENTERPRISE_E = 0x00000046;
    const int PRODUCT_ULTIMATE_E = 0x00000047;
    const uint PRODUCT_UNLICENSED = 0xABCDABCD;
    /// <summary>
    /// Indexes passed to GetSystemMetrics in GetWindowsVer5ProductEditions; a nonzero return there
    /// is read as the feature being present.
    /// </summary>
    const int SM_TABLETPC = 0x0056;
    const int SM_MEDIACENTER = 0x0057;
    const int SM_SERVERR2 = 0x0059;

    #endregion

    #region STRUCTS

    /// <summary>
    /// Default sequential layout mirrors the native version structure. The size field has to be set
    /// to the marshaled size before the API call, since the API reads it to tell the basic and
    /// extended forms apart.
    /// </summary>
    public struct OSVERSIONINFO
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        /// <summary>
        /// ByValTStr with SizeConst 128 embeds a fixed 128-character buffer inline, as the native
        /// struct does, so the marshaled size and the offsets of the later fields match.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
    }

    /// <summary>
    /// Extended form filled by GetVersionEx in OSVersionInformation. The trailing service pack,
    /// suite mask and product type fields are what the edition logic depends on.
    /// </summary>
    public struct OSVERSIONINFOEX
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public UInt16 wServicePackMajor;
        public UInt16 wServicePackMinor;
        /// <summary>
        /// Bit set of VER_SUITE_* values. It is tested with &amp; in
        /// InterpretServerProductSuiteFlags and in the XP branch, and with == in the NT 4 branch.
        /// </summary>
        public UInt16 wSuiteMask;
        /// <summary>
        /// Compared against VER_NT_WORKSTATION and VER_NT_SERVER. The NT 4 and Windows 2000
        /// switches have no case for a domain controller, so the edition there stays null and later
        /// becomes the fallback text.
        /// </summary>
        public byte wProductType;
        public byte wReserved;
    }

    #endregion

    #region ENUMERATIONS

    /// <summary>
    /// Holds ordinal positions, not bit values. For each member up to SecurityAppliance, 1 &lt;&lt;
    /// value equals the matching VER_SUITE_* constant: for example, Enterprise 1 gives 2 and
    /// DataCenter 7 gives 128.
    /// </summary>
    public enum SUITE_TYPE
    {
        SmallBusiness = 0,
        Enterprise = 1,
        BackOffice = 2,
        CommunicationsServer = 3,
        TerminalServer = 4,
        SmallBusinessRestricted = 5,
        EmbeddedNT = 6,
        DataCenter = 7,
        SingleUserTS = 8,
        Personal = 9,
        Blade = 10,
        EmbeddedRestricted = 11,
        SecurityAppliance = 12,
        MaxSuiteType = 13
    }

    #endregion

    #region ATTRIBUTES

    /// <summary>
    /// Built in the constructor; its strings describe the OS name, edition, service pack and build.
    /// </summary>
    private OSVersionInformation osInfo;
    private DateTime installDate;
    private string registeredUser;
    private string registeredOrganization;
    private string serialNumber;
    /// <summary>
    /// Text formatted from GetTickCount64 by getUptime.
    /// </summary>
    private string uptime;
    /// <summary>
    /// Text formatted from lastBootFromEventLog by getUptimeFromEventLog; it is "Unknown" when no
    /// boot entry was found.
    /// </summary>
    private string uptimeFromEventLog;
    /// <summary>
    /// DateTime.MinValue means no matching event log entry was found.
    /// </summary>
    private DateTime lastBootFromEventLog;

    /// <summary>
    /// Win32_OperatingSystem instances fetched once in the constructor and enumerated by every WMI
    /// getter. The collection is disposed at the end of the constructor, so nothing may enumerate
    /// it afterwards.
    /// </summary>
    private ManagementObjectCollection Win32_OperatingSystemProperties;
    #endregion

    #region Import

    /// <summary>
    /// With no CharSet given, the ANSI default applies, which fits the struct's ByValTStr buffer
    /// being marshaled with the same default.
    /// </summary>
    [DllImport("kernel32.dll")]
    static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

    [DllImport("user32.dll")]
    static extern int GetSystemMetrics(int nIndex);

    [DllImport("kernel32.dll")]
    static extern bool GetProductInfo(int dwOSMajorVersion, int dwOSMinorVersion, int dwSpMajorVersion, int dwSpMinorVersion, out int dwReturnedProductType);

    /// <summary>
    /// Milliseconds since the system started, as a 64-bit count; getUptime splits it into years
    /// through seconds.
    /// </summary>
    [DllImport("kernel32.dll")]
    static extern ulong GetTickCount64();

    #endregion
    #region OSVersionInformation

    /// <summary>
    /// Resolves the OS name, edition, service pack and build strings once, in its constructor, and
    /// its properties only return them. Version numbers come from Environment.OSVersion.
    /// GetVersionEx supplies just the service pack, product type, suite mask and CSD string.
    /// </summary>
    public class OSVersionInformation
    {
        #region ENUMERATIONS

        public enum VER_PRODUCT_TYPE : ushort
        {
            VER_NT_WORKSTATION = 1,
            VER_NT_DOMAIN_CONTROLLER = 2,
            VER_NT_SERVER = 3
        }

        /// <summary>
        /// Flags form of the suite bits. It repeats the outer VER_SUITE_* values and adds two
        /// high-bit members and a 0x8000 member that have no outer constant.
        /// </summary>
        [FlagsAttribute]
        public enum VER_SUITE : uint
        {
            VER_SERVER_NT = 0x80000000,
            VER_WORKSTATION_NT = 0x40000000,
            VER_SUITE_BACKOFFICE = 0x00000004,
            VER_SUITE_BLADE = 0x00000400,
            VER_SUITE_COMMUNICATIONS = 0x00000008,
            VER_SUITE_COMPUTE_SERVER = 0x00004000,
            VER_SUITE_DATACENTER = 0x00000080,
            VER_SUITE_EMBEDDEDNT = 0x00000040,
            VER_SUITE_EMBEDDED_RESTRICTED = 0x00000800,
            VER_SUITE_ENTERPRISE = 0x00000002,
            VER_SUITE_PERSONAL = 0x00000200,
            VER_SUITE_SECURITY_APPLIANCE = 0x00001000,
            VER_SUITE_SINGLEUSERTS = 0x00000100,
            VER_SUITE_SMALLBUSINESS = 0x00000001,
            VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020,
            VER_SUITE_STORAGE_SERVER = 0x00002000,
            VER_SUITE_TERMINAL = 0x00000010,
            VER_SUITE_WH_SERVER = 0x00008000,
        }

        public enum SYSTEM_METRICS : int
        {
            SM_DEBUG = 22,
            SM_PENWINDOWS = 41,
            SM_CLEANBOOT = 67,
            SM_CMONITORS = 80,
            SM_SAMEDISPLAYFORMAT = 81,
            SM_TABLETPC = 86,
            SM_MEDIACENTER = 87,
            SM_STARTER = 88,
            SM_SERVERR2 = 89,
            SM_DIGITIZER = 94,
            SM_MAXIMUMTOUCHES = 95,
            SM_REMOTESESSION = 0x1000
        };

        /// <summary>
        /// Same codes as the outer PRODUCT_* constants. The uint base lets PRODUCT_UNLICENSED fit.
        /// </summary>
        [FlagsAttribute]
        public enum PRODUCT_TYPES : uint
        {
            PRODUCT_UNDEFINED = 0x00000000,
            PRODUCT_ULTIMATE = 0x00000001,
            PRODUCT_HOME_BASIC = 0x00000002,
            PRODUCT_HOME_PREMIUM = 0x00000003,
            PRODUCT_ENTERPRISE = 0x00000004,
            PRODUCT_HOME_BASIC_N = 0x00000005,
            PRODUCT_BUSINESS = 0x00000006,
            PRODUCT_STANDARD_SERVER = 0x00000007,
            PRODUCT_DATACENTER_SERVER = 0x00000008,
            PRODUCT_SMALLBUSINESS_SERVER = 0x00000009,
            PRODUCT_ENTERPRISE_SERVER = 0x0000000A,
            PRODUCT_STARTER = 0x0000000B,
            PRODUCT_DATACENTER_SERVER_CORE = 0x0000000C,
            PRODUCT_STANDARD_SERVER_CORE = 0x0000000D,
            PRODUCT_ENTERPRISE_SERVER_CORE = 0x0000000E,
            PRODUCT_ENTERPRISE_SERVER_IA64 = 0x0000000F,
            PRODUCT_BUSINESS_N = 0x00000010,
            PRODUCT_WEB_SERVER = 0x00000011,
            PRODUCT_CLUSTER_SERVER = 0x00000012,
            PRODUCT_HOME_SERVER = 0x00000013,
            PRODUCT_STORAGE_EXPRESS_SERVER = 0x00000014,
            PRODUCT_STORAGE_STANDARD_SERVER = 0x00000015,
            PRODUCT_STORAGE_WORKGROUP_SERVER = 0x00000016,
            PRODUCT_STORAGE_ENTERPRISE_SERVER = 0x00000017,
            PRODUCT_SERVER_FOR_SMALLBUSINESS = 0x00000018,
            PRODUCT_SMALLBUSINESS_SERVER_PREMIUM = 0x00000019,
            PRODUCT_HOME_PREMIUM_N = 0x0000001A,
            PRODUCT_ENTERPRISE_N = 0x0000001B,
            PRODUCT_ULTIMATE_N = 0x0000001C,
            PRODUCT_WEB_SERVER_CORE = 0x0000001D,
            PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT = 0x0000001E,
            PRODUCT_MEDIUMBUSINESS_SERVER_SECURITY = 0x0000001F,
            PRODUCT_MEDIUMBUSINESS_SERVER_MESSAGING = 0x00000020,
            PRODUCT_SERVER_FOUNDATION = 0x00000021,
            PRODUCT_HOME_PREMIUM_SERVER = 0x00000022,
            PRODUCT_SERVER_FOR_SMALLBUSINESS_V = 0x00000023,
            PRODUCT_STANDARD_SERVER_V = 0x00000024,
            PRODUCT_DATACENTER_SERVER_V = 0x00000025,
            PRODUCT_ENTERPRISE_SERVER_V = 0x00000026,
            PRODUCT_DATACENTER_SERVER_CORE_V = 0x00000027,
            PRODUCT_STANDARD_SERVER_CORE_V = 0x00000028,
            PRODUCT_ENTERPRISE_SERVER_CORE_V = 0x00000029,
            PRODUCT_HYPERV = 0x0000002A,
            PRODUCT_STORAGE_EXPRESS_SERVER_CORE = 0x0000002B,
            PRODUCT_STORAGE_STANDARD_SERVER_CORE = 0x0000002C,
            PRODUCT_STORAGE_WORKGROUP_SERVER_CORE = 0x0000002D,
            PRODUCT_STORAGE_ENTERPRISE_SERVER_CORE = 0x0000002E,
            PRODUCT_STARTER_N = 0x0000002F,
            PRODUCT_PROFESSIONAL = 0x00000030,
            PRODUCT_PROFESSIONAL_N = 0x00000031,
            PRODUCT_STARTER_E = 0x00000042,
            PRODUCT_HOME_BASIC_E = 0x00000043,
            PRODUCT_HOME_PREMIUM_E = 0x00000044,
            PRODUCT_PROFESSIONAL_E = 0x00000045,
            PRODUCT_ENTERPRISE_E = 0x00000046,
            PRODUCT_ULTIMATE_E = 0x00000047,
            PRODUCT_UNLICENSED = 0xABCDABCD,
        }

        #endregion

        /// <summary>
        /// Set by the constructor's version switch. It may later be replaced by
        /// GetWindowsVer5ProductEditions, GetProductInformation (build 7000) or the storage-server
        /// rename.
        /// </summary>
        private string operatingSystem;
        /// <summary>
        /// Written by several steps in sequence, and the last writer wins. A null or empty value at
        /// the end of the constructor becomes "No editions known".
        /// </summary>
        private string edition;
        private string servicePack;
        private string version;
        private string build;
        private PlatformID platform;
        private Version osVersion;

        [DllImport("kernel32.dll")]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(int nIndex);

        /// <summary>
        /// This copy returns the product type as UInt32, so the switch in GetProductInformation can
        /// match the uint unlicensed code alongside the int constants.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool GetProductInfo(int dwOSMajorVersion, int dwOSMinorVersion, int dwSpMajorVersion, int dwSpMinorVersion, out UInt32 dwReturnedProductType);

        public string OperatingSystem
        {
            get { return operatingSystem; }
        }

        public string ProductEdition
        {
            get { return edition; }
        }

        public string ServicePack
        {
            get { return servicePack; }
        }

        public string VersionString
        {
            get { return version; }
        }

        public string Build
        {
            get { return build; }
        }

        public PlatformID Platform
        {
            get { return platform; }
        }

        public Version Version
        {
            get { return osVersion; }
        }

        public OSVersionInformation()
        {

            // The size field must hold the marshaled struct size before the call. bOsVersionInfoEx
            // records whether the call succeeded and gates every later use of the struct's fields.
            OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();
            osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(osVersionInfo);
            bool bOsVersionInfoEx = GetVersionEx(ref osVersionInfo);

            //get platorm
            platform = Environment.OSVersion.Platform;
            //get version
            osVersion = Environment.OSVersion.Version;

            // The parts come from Environment.OSVersion, not from the struct, so the name switch
            // below still runs when GetVersionEx fails.
            int major = osVersion.Major;
            
            int minor = osVersion.Minor;

            int buildNumber = osVersion.Build;
            
            int revision = osVersion.Revision;
            // For example, major 6, minor 1, build 7601 and revision 0 become "6.1.7601.0".
            version = String.Format("{0}.{1}.{2}.{3}", major, minor, buildNumber, revision);

            //get build
            build = getBuildLab();

            // When the call failed, servicePack stays null here and gets "No service pack
            // detected" at the end.
            if (bOsVersionInfoEx)
            {
                // Major 0 and minor 0 means no service pack; minor 0 alone gives "Service Pack 2".
                // A nonzero minor follows a dot, so major 2 and minor 1 reads "Service Pack 2.1".
                if (osVersionInfo.wServicePackMajor == 0 && osVersionInfo.wServicePackMinor ==0)
                    servicePack = "No service packs reported";
                else if (osVersionInfo.wServicePackMinor == 0)
                    servicePack = "Service Pack " + osVersionInfo.wServicePackMajor;
                else
                    servicePack = "Service Pack " + osVersionInfo.wServicePackMajor + "." + osVersionInfo.wServicePackMinor;
            }

            // Only Win32Windows and Win32NT have cases. Any other platform leaves the name null,
            // and only the two edition and service pack fallbacks at the end apply.
            switch (platform)
            {
                case PlatformID.Win32Windows:
                    {
                        // The 9x family is told apart by minor version alone (0, 10 and 90); any
                        // other minor leaves the name null.
                        switch (minor)
                        {
                            case 0:
                                operatingSystem = "Windows 95";
                                break;

                            case 10:
                                // Windows 98 Second Edition is build 2222 ("2222 A"); the first
                                // edition is build 1998.
                                if (buildNumber == 2222)
                                    operatingSystem = "Windows 98 Second Edition";
                                else
                                    operatingSystem = "Windows 98";
                                // For 98 the struct's CSD string is taken as the edition text.
                                if (bOsVersionInfoEx)
                                    edition = osVersionInfo.szCSDVersion;
                                break;

                            case 90:
                                operatingSystem = "Windows Me";
                                break;
                        }
                        break;
                    }

                case PlatformID.Win32NT:
                    {
                        // NT releases are split by major version (4, 5 and 6), then by minor
                        // version inside 5 and 6.
                        switch (major)
                        {
                            case 4:
                                operatingSystem = "Windows NT";
                                // Without the extended struct, only the family name is known, and
                                // the edition gets the fallback text.
                                if (!bOsVersionInfoEx)
                                    break;
                                switch (osVersionInfo.wProductType)
                                {
                                    case VER_NT_WORKSTATION:
                                        edition = "Workstation";
                                        break;
                                    case VER_NT_SERVER:
                                        // Exact equality: a mask with the enterprise bit plus any
                                        // other bit, such as 2 | 16 = 18, reads as "Standard
                                        // Server".
                                        if (osVersionInfo.wSuiteMask == VER_SUITE_ENTERPRISE)
                                            edition = "Advanced Server";
                                        else
                                            edition = "Standard Server";
                                        break;
                                }
                                break;

                            case 5:

                                switch (minor)
                                {
                                    case 0:
                                        operatingSystem = "Windows 2000";
                                        if (!bOsVersionInfoEx)
                                            break;
                                        switch (osVersionInfo.wProductType)
                                        {
                                            case VER_NT_WORKSTATION:
                                                edition = "Professional Edition";
                                                break;
                                            case VER_NT_SERVER:
                                                edition = "Standard Edition";
                                                // The suite flags replace the "Standard Edition"
                                                // default just set, and may append the terminal
                                                // server text.
                                                InterpretServerProductSuiteFlags(osVersionInfo);
                                                break;
                                        }
                                        break;

                                    case 1:
                                        {
                                            operatingSystem = "Windows XP";
                                            if (bOsVersionInfoEx)
                                            {
                                                // 0x200 is the personal suite flag; other suite
                                                // bits may be set beside it.
                                                if ((osVersionInfo.wSuiteMask & VER_SUITE_PERSONAL) != 0)
                                                    edition = "Home Edition";
                                                else
                                                    edition = "Professional Edition";
                                            }

                                            // Called even when GetVersionEx failed. A Tablet PC or
                                            // Media Center metric overwrites the Home or
                                            // Professional edition, and Media Center is checked
                                            // last, so it wins when both are set.
                                            GetWindowsVer5ProductEditions();
                                        } break;

                                    case 2:
                                        operatingSystem = "Windows Server 2003";
                                        // Runs before the suite flags, so an R2 name set here
                                        // carries into the storage-server rename. Any Tablet or
                                        // Media Center edition it sets is overwritten below
                                        // whenever the struct is available.
                                        GetWindowsVer5ProductEditions();
                                        if (!bOsVersionInfoEx)
                                            break;
                                        // Version 5.2 on a workstation is the 64-bit edition of XP.
                                        if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
                                        {
                                            operatingSystem = "Windows XP";
                                            edition = "Professional x64 Edition";
                                            break;
                                        }
                                        edition = "Standard Edition";
                                        
                                        InterpretServerProductSuiteFlags(osVersionInfo);
                                        break;
                                }
                                break;
                            case 6:
                                switch (minor)
                                {
                                    case 0:
                                        // Placeholder kept only when the struct is unavailable,
                                        // because 6.0 covers both the client and the server
                                        // release.
                                        operatingSystem = "Windows Vista or Server 2008";
                                        if (!bOsVersionInfoEx)
                                            break;
                                        if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
                                        {

                                            operatingSystem = "Windows Vista";
                                        }
                                        else
                                        {
                                            operatingSystem = "Windows Server 2008";
                                        }
                                        // Sets the edition from the product SKU code. For a server
                                        // name, InterpretServerProductSuiteFlags then always
                                        // replaces it, so the SKU text is only what a workstation
                                        // keeps.
                                        GetProductInformation();
                                        // Case-insensitive test on the name chosen above; a
                                        // workstation name stops here with the SKU edition.
                                        if (!operatingSystem.ToUpper().Contains("SERVER"))
                                             break;
                                        InterpretServerProductSuiteFlags(osVersionInfo);
                                        break;
                                    case 1:
                                        operatingSystem = "Windows 7 or Server 2008 R2";
                                        if (!bOsVersionInfoEx)
                                            break;
                                        if (osVersionInfo.wProductType == VER_NT_WORKSTATION)
                                        {

                                            operatingSystem = "Windows 7";
                                        }
                                        else
                                        {
                                            operatingSystem = "Windows Server 2008 R2";
                                        }
                                        // GetProductInformation may rename build 7000 to "Windows
                                        // 7 Beta". That name contains no "SERVER", so it stops
                                        // here even on a server product type.
                                        GetProductInformation();
                                        if (!operatingSystem.ToUpper().Contains("SERVER"))
                                            break;
                                        InterpretServerProductSuiteFlags(osVersionInfo);
                                        break;
                                    // Minors other than 0 and 1 under major 6 get only the unknown
                                    // name, and the edition falls back at the end.
                                    default:
                                        operatingSystem = "Unknown Windows Version";
                                        break;

                                }break;
                            default:
                                operatingSystem = "Unknown Windows Version";
                                // For an unrecognized major, the raw suite mask is shown in hex:
                                // for example, mask 0x110 gives "(0x110)".
                                edition = "(0x" + osVersionInfo.wSuiteMask.ToString("x") + ")";
                                break;
                        }
                        break;
                    }
            }

            // For example, a storage server without the terminal bit leaves the edition empty, and
            // it becomes "No editions known" here.
            if (string.IsNullOrEmpty(edition))
                edition = "No editions known";

            // Null here means GetVersionEx failed, because the earlier block sets a value on every
            // path where it ran.
            if (string.IsNullOrEmpty(servicePack))
                servicePack = "No service pack detected";

        }
        /// <summary>
        /// Opens HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion by its whole path. A missing key
        /// makes OpenSubKey return null, and that null or a missing value ends in the catch, so the
        /// result is "Unknown" rather than an exception.
        /// </summary>
        private string  getBuildLab()
        {
            string buildLab = string.Empty;
            RegistryKey localMachine = null;
            try
            {
                localMachine = Registry.LocalMachine;
                localMachine = localMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                buildLab = localMachine.GetValue("BuildLab").ToString();
            }
            catch (Exception)
            {
                buildLab = "Unknown";

            }
            finally
            {
                // The one key opened is closed here.
                if (localMachine != null) localMachine.Close();
            }

            return buildLab;

        }

        // Reference for SKU: http://msdn.microsoft.com/en-us/library/ms724358.aspx
        private void GetProductInformation()
        {
            UInt32 dwType;
            // Passes the OS major and minor versions, and the MajorRevision and MinorRevision of
            // Environment.OSVersion, as the four version arguments. If the call fails, nothing
            // here changes, so the edition keeps whatever the caller set before.
            bool bResult = GetProductInfo(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.Version.MajorRevision, Environment.OSVersion.Version.MinorRevision, out dwType);

            if (bResult)
            {
                // N and E codes map to the same "(European)" label: PRODUCT_ENTERPRISE_N and
                // PRODUCT_ENTERPRISE_E both give "Enterprise Edition (European)". Any code without
                // a case gives "Unknown Edition".
                switch (dwType)
                {
                    case PRODUCT_BUSINESS: 
                        edition = "Business Edition";
                        break;
                    case PRODUCT_BUSINESS_N: 
                        edition = "Business Edition (European)";
                        break;
                    case PRODUCT_CLUSTER_SERVER: 
                        edition = "HPC Edition";
                        break;
                    case PRODUCT_DATACENTER_SERVER: 
                        edition = "Datacenter Edition";
                        break;
                    case PRODUCT_DATACENTER_SERVER_CORE: 
                        edition = "Datacenter Edition (Core)";
                        break;
                    case PRODUCT_DATACENTER_SERVER_CORE_V: 
                        edition = "Datacenter Edition without Hyper-V (Core)";
                        break;
                    case PRODUCT_DATACENTER_SERVER_V: 
                        edition = "Datacenter Edition without Hyper-V";
                        break;
                    case PRODUCT_ENTERPRISE: 
                        edition = "Enterprise Edition";
                        break;
                    case PRODUCT_ENTERPRISE_E: 
                        edition = "Enterprise Edition (European)";
                        break;
                    case PRODUCT_ENTERPRISE_N: 
                        edition = "Enterprise Edition (European)";
                        break;
                    case PRODUCT_ENTERPRISE_SERVER: 
                        edition = "Enterprise Edition";
                        break;
                    case PRODUCT_ENTERPRISE_SERVER_CORE: 
                        edition = "Enterprise Edition (Core)";
                        break;
                    case PRODUCT_ENTERPRISE_SERVER_CORE_V: 
                        edition = "Enterprise Edition without Hyper-V (Core)";
                        break;
                    case PRODUCT_ENTERPRISE_SERVER_IA64: 
                        edition = "Enterprise Edition (Itanium)";
                        break;
                    case PRODUCT_ENTERPRISE_SERVER_V: 
                        edition = "Enterprise Edition without Hyper-V";
                        break;
                    case PRODUCT_HOME_BASIC: 
                        edition = "Home Basic Edition";
                        break;
                    case PRODUCT_HOME_BASIC_E: 
                        edition = "Home Basic Edition (European)";
                        break;
                    case PRODUCT_HOME_BASIC_N: 
                        edition = "Home Basic Edition (European)";
                        break;
                    case PRODUCT_HOME_PREMIUM: 
                        edition = "Home Premium Edition";
                        break;
                    case PRODUCT_HOME_PREMIUM_E: 
                        edition = "Home Premium Edition (European)";
                        break;
                    case PRODUCT_HOME_PREMIUM_N: 
                        edition = "Home Premium Edition (European)";
                        break;
                    case PRODUCT_HOME_SERVER: 
                        edition = "Home Edition";
                        break;
                    case PRODUCT_HYPERV: 
                        edition = "Microsoft Hyper-V Server";
                        break;
                    case PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT: 
                        edition = "Essential Business Server Management Server";
                        break;
                    case PRODUCT_MEDIUMBUSINESS_SERVER_MESSAGING: 
                        edition = "Essential Business Server Messaging Server";
                        break;
                    case PRODUCT_MEDIUMBUSINESS_SERVER_SECURITY: 
                        edition = "Essential Business Server Security Server";
                        break;
                    case PRODUCT_PROFESSIONAL: 
                        edition = "Professional Edition";
                        break;
                    case PRODUCT_PROFESSIONAL_E: 
                        edition = "Professional Edition (European)";
                        break;
                    case PRODUCT_PROFESSIONAL_N: 
                        edition = "Professional Edition (European)";
                        break;
                    case PRODUCT_SERVER_FOR_SMALLBUSINESS: 
                        edition = "Windows Essential Server Solutions";
                        break;
                    case PRODUCT_SERVER_FOR_SMALLBUSINESS_V: 
                        edition = "Windows Essential Server Solutions without Hyper-V";
                        break;
                    case PRODUCT_SERVER_FOUNDATION: 
                        edition = "Server Foundation";
                        break;
                    case PRODUCT_SMALLBUSINESS_SERVER: 
                        edition = "Small Business Server";
                        break;
                    case PRODUCT_STANDARD_SERVER: 
                        edition = "Standard Edition";
                        break;
                    case PRODUCT_STANDARD_SERVER_CORE: 
                        edition = "Standard Edition (Core)";
                        break;
                    case PRODUCT_STANDARD_SERVER_CORE_V: 
                        edition = "Standard Edition without Hyper-V (Core)";
                        break;
                    case  PRODUCT_STANDARD_SERVER_V: 
                        edition = "Standard Edition without Hyper-V";
                        break;
                    case PRODUCT_STARTER: 
                        edition = "Starter Edition";
                        break;
                    case PRODUCT_STARTER_E: 
                        edition = "Starter Edition (European)";
                        break;
                    case PRODUCT_STARTER_N: 
                        edition = "Starter Edition (European)";
                        break;
                    case PRODUCT_STORAGE_ENTERPRISE_SERVER: 
                        edition = "Storage Server Enterprise Edition";
                        break;
                    case PRODUCT_STORAGE_ENTERPRISE_SERVER_CORE: 
                        edition = "Storage Server Enterprise Edition (Core)";
                        break;
                    case PRODUCT_STORAGE_EXPRESS_SERVER: 
                        edition = "Storage Server Express Edition";
                        break;
                    case PRODUCT_STORAGE_EXPRESS_SERVER_CORE: 
                        edition = "Storage Server Express Edition (Core)";
                        break;
                    case PRODUCT_STORAGE_STANDARD_SERVER: 
                        edition = "Storage Server Standard Edition";
                        break;
                    case PRODUCT_STORAGE_STANDARD_SERVER_CORE: 
                        edition = "Storage Server Standard Edition (Core)";
                        break;
                    case PRODUCT_STORAGE_WORKGROUP_SERVER: 
                        edition = "Storage Server Workgroup Edition";
                        break;
                    case PRODUCT_STORAGE_WORKGROUP_SERVER_CORE: 
                        edition = "Storage Server Workgroup Edition (Core)";
                        break;
                    case PRODUCT_ULTIMATE: 
                        edition = "Ultimate Edition";
                        break;
                    case PRODUCT_ULTIMATE_E: 
                        edition = "Ultimate Edition (European)";
                        break;
                    case PRODUCT_ULTIMATE_N: 
                        edition = "Ultimate Edition (European)";
                        break;

                    case PRODUCT_WEB_SERVER: 
                        edition = "Web Edition";
                        break;

                    case PRODUCT_WEB_SERVER_CORE: 
                        edition = "Web Edition (Core)";
                        break;

                    case PRODUCT_UNDEFINED: 
                        edition = "Undefined Edition";
                        break;

                    // The unlicensed value does not fit in an int, so its constant is declared
                    // uint, the switch type.
                    case PRODUCT_UNLICENSED: 
                        edition = "Unlicensed Edition";
                        break;
                    default: edition = "Unknown Edition";
                        break;
                }

                // Reached only when GetProductInfo succeeded. It renames 6.1 build 7000 after the
                // workstation or server name was chosen, so the caller's server test sees the new
                // name.
                if ((osVersion.Major == 6) && (osVersion.Minor == 1) && (osVersion.Build == 7000))
                {
                    operatingSystem = "Windows 7 Beta";
                }

            }
        }

        /// <summary>
        /// Each metric is queried independently, and their effects are applied in order: name
        /// first, then Tablet PC, then Media Center.
        /// </summary>
        private void GetWindowsVer5ProductEditions()
        {
            int tabletPc = GetSystemMetrics(SM_TABLETPC);

            int isMc = GetSystemMetrics(SM_MEDIACENTER);

            int isR2 = GetSystemMetrics(SM_SERVERR2);



            // R2 changes only the name and leaves the edition as it is.
            if (isR2 != 0)
                operatingSystem = "Windows Server 2003 R2";

            if (tabletPc != 0)
                edition = "Tablet PC Edition";

            if (isMc != 0)
            {

                edition = "Media Center Edition";
            }
        }

        /// <summary>
        /// Flags are tested in priority order and only the first match sets the edition; datacenter
        /// comes before enterprise, as a Datacenter server sets both flags. The terminal server flag
        /// is appended afterwards to whatever was chosen. For example, enterprise plus terminal
        /// gives "Enterprise Edition with Terminal Server".
        /// </summary>
        private void InterpretServerProductSuiteFlags(OSVERSIONINFOEX osvi)
        {
            if ((osvi.wSuiteMask & VER_SUITE_SMALLBUSINESS) > 0)
                edition = "Small Business Edition";
            else if ((osvi.wSuiteMask & VER_SUITE_SMALLBUSINESS_RESTRICTED) > 0)
                edition = "Small Business Edition";
            else if ((osvi.wSuiteMask & VER_SUITE_DATACENTER) > 0)
                edition = "Datacenter Edition";
            else if ((osvi.wSuiteMask & VER_SUITE_ENTERPRISE) > 0)
                edition = "Enterprise Edition";
            else if ((osvi.wSuiteMask & VER_SUITE_BLADE) > 0)
                edition = "Web Edition";
            else if ((osvi.wSuiteMask & VER_SUITE_COMPUTE_SERVER) > 0)
                edition = "Compute Cluster Edition";
            else if ((osvi.wSuiteMask & VER_SUITE_STORAGE_SERVER) > 0)
            {
                // The server's own name and release are kept: "Windows Server 2003 R2" becomes
                // "Windows Storage Server 2003 R2", "Windows Server 2008" "Windows Storage Server 2008".
                operatingSystem = operatingSystem.Replace("Windows Server", "Windows Storage Server");
                edition = string.Empty;
            }
            else
                edition = "Standard Edition";

            // Applies after whichever branch ran above, including the storage one that emptied the
            // edition. In that case the result is " with Terminal Server" with its leading space.
            if ((osvi.wSuiteMask & VER_SUITE_TERMINAL) > 0)
                edition = edition + " with Terminal Server";
        }
    }
    #endregion

    #region ATTRIBUTES ACCESSORS
    /// <summary>
    /// Built during construction; it is never null after the constructor returns.
    /// </summary>
    public OSVersionInformation OSVersion
    {
        get { return osInfo; }
    }

    public DateTime InstallDate
    {
        get { return installDate; }
    }

    public string RegisteredUser
    {
        get { return registeredUser; }
    }

    public string RegisteredOrganization
    {
        get { return registeredOrganization; }
    }

    public string SerialNumber
    {
        get { return serialNumber; }
    }

    public string Uptime
    {
        get { return uptime; }
    }

    public string UptimeFromEventLog
    {
        get { return uptimeFromEventLog; }
    }

    public DateTime LastBootFromEventLog
    {
        get { return lastBootFromEventLog; }
    }

    #endregion

    /// <summary>
    /// The field initializer runs before the constructor body, so the class object already exists
    /// when GetInstances is called on it.
    /// </summary>
    private ManagementClass Win32_OperatingSystem = new ManagementClass("Win32_OperatingSystem");

    public OSInformation()
    {

        // Fetched once; each getter below enumerates this same collection instead of querying
        // again.
        Win32_OperatingSystemProperties = Win32_OperatingSystem.GetInstances();

        osInfo = new OSVersionInformation();
        installDate = getOSInstallDate();
        registeredUser = getRegisteredUser();
        registeredOrganization = getRegisteredCompany();
        serialNumber = getOSSerialNumber();
        uptime = getUptime();
        // Must run before getUptimeFromEventLog, which reuses this value and rescans the log only
        // when it is DateTime.MinValue.
        lastBootFromEventLog = getBootDateTimeFromEventLog();
        uptimeFromEventLog = getUptimeFromEventLog();
        // Every getter that reads the collection has run, so its WMI resources are released.
        Win32_OperatingSystemProperties.Dispose();
        Win32_OperatingSystem.Dispose();
    }
   
    /// <summary>
    /// Keeps the value of the last instance enumerated. Convert.ToString turns a null property into
    /// an empty string, and that leaves the result at DateTime.MinValue.
    /// </summary>
    private DateTime getOSInstallDate()
    {
        DateTime installDate = DateTime.MinValue;

        string sInstall = string.Empty;

        foreach (ManagementObject mo in Win32_OperatingSystemProperties)
        {
            sInstall = Convert.ToString(mo.GetPropertyValue("InstallDate"));
        }
        if (!string.IsNullOrEmpty(sInstall))
        {
            // WMI datetimes begin yyyymmdd. Characters 4–5 (month), 6–7 (day) and 0–3 (year) are
            // rearranged into month/day/year, which the invariant culture parses month first.
            sInstall = sInstall.Substring(4, 2) + "/" + sInstall.Substring(6, 2) + "/" + sInstall.Substring(0, 4);
            installDate = Convert.ToDateTime(sInstall, CultureInfo.InvariantCulture);
        }
        return installDate;

    }

    /// <summary>
    /// Returns the first nonempty RegisteredUser, or empty if every instance is empty. Only
    /// ManagementException is caught and mapped to the fixed text; other exceptions leave the
    /// constructor.
    /// </summary>
    private string getRegisteredUser()
    {
        string registeredUser = string.Empty;

        try
        {
            foreach (ManagementObject mo in Win32_OperatingSystemProperties)
            {
                registeredUser = Convert.ToString(mo.GetPropertyValue("RegisteredUser"));
                if (!string.Empty.Equals(registeredUser))
                {
                    break;
                }
            }
        }
        catch (ManagementException)
        {
            registeredUser = "No registered user";
        }
        return registeredUser;
    }

    /// <summary>
    /// Same first-nonempty pattern as getRegisteredUser, but reading the Organization property.
    /// </summary>
    private string getRegisteredCompany()
    {
        string registeredCompany = string.Empty;
        try
        {
            foreach (ManagementObject mo in Win32_OperatingSystemProperties)
            {
                registeredCompany = Convert.ToString(mo.GetPropertyValue("Organization"));
                if (!string.Empty.Equals(registeredCompany))
                {
                    break;
                }
            }
        }
        catch (ManagementException)
        {
            registeredCompany = "No registered company";
        }
        return registeredCompany;
    }

    /// <summary>
    /// Same first-nonempty pattern, reading SerialNumber.
    /// </summary>
    private string getOSSerialNumber()
    {
        string serialNumber = string.Empty;

        try
        {
            foreach (ManagementObject mo in Win32_OperatingSystemProperties)
            {
                serialNumber = Convert.ToString(mo.GetPropertyValue("SerialNumber"));
                if (!string.Empty.Equals(serialNumber))
                {
                    break;
                }
            }
        }
        catch (ManagementException)
        {
            serialNumber = "No serial number found";
        }

        return serialNumber;
    }

    /// <summary>
    /// No catch here. A failure opening or reading the System log propagates out of the constructor
    /// after the finally releases the log object.
    /// </summary>
    private DateTime getBootDateTimeFromEventLog()
    {
        DateTime bootDateTime = DateTime.MinValue;

        EventLog systemEvents = null;

        try
        {
            systemEvents = new EventLog("System");

            // Walks from the last entry backwards, so the first match is the latest one written
            // and the loop can stop there.
            for (int i = systemEvents.Entries.Count - 1; i >= 0; i--)
            {
                // Masking with 0x3fffffff clears the top two bits of InstanceId before the
                // compare. An entry matches only when the id, the source and the Information type
                // all agree.
                if ((systemEvents.Entries[i].InstanceId & 0x3fffffff) == 6009 &&
                    systemEvents.Entries[i].Source == "EventLog" &&
                    systemEvents.Entries[i].EntryType == EventLogEntryType.Information)
                {
                    // TimeGenerated is local time, the same clock as the DateTime.Now it is
                    // subtracted from in getUptimeFromEventLog.
                    bootDateTime = systemEvents.Entries[i].TimeGenerated;
                    break;
                }
            }
        }
        finally
        {
            if (systemEvents != null)
            {
                systemEvents.Close();
                systemEvents.Dispose();
            }
        }

        return bootDateTime;
    }

    private string getUptimeFromEventLog()
    {
        string uptime = "Unknown";

        DateTime bootTime = DateTime.MinValue;

        if (lastBootFromEventLog != DateTime.MinValue)
        {
            bootTime = lastBootFromEventLog;
        }
        else
        {
            // Repeats the same scan. If it again finds nothing, the result stays "Unknown".
            bootTime = getBootDateTimeFromEventLog();
        }

        if (bootTime != DateTime.MinValue)
        {
            StringBuilder tmp = new StringBuilder();

            // Days is the whole-day total. Hours, Minutes and Seconds are components within 0–23
            // and 0–59, so every unit always appears in the text.
            TimeSpan span = DateTime.Now - bootTime;

            // Singular only for exactly 1; 0 and larger values take the plural. For example, a
            // span of 1 day, 0 h, 5 min and 1 s reads "1 day, 0 hours, 5 minutes, 1 second".
            if (span.Days > 1 || span.Days == 0)
            {
                tmp.Append(span.Days + " days, ");
            }
            else
            {
                tmp.Append(span.Days + " day, ");
            }

            if (span.Hours > 1 || span.Hours == 0)
            {
                tmp.Append(span.Hours + " hours, ");
            }
            else
            {
                tmp.Append(span.Hours + " hour, ");
            }

            if (span.Minutes > 1 || span.Minutes == 0)
            {
                tmp.Append(span.Minutes + " minutes, ");
            }
            else
            {
                tmp.Append(span.Minutes + " minute, ");
            }

            if (span.Seconds > 1 || span.Seconds == 0)
            {
                tmp.Append(span.Seconds + " seconds");
            }
            else
            {
                tmp.Append(span.Seconds + " second");
            }

            if(tmp.ToString() != null)
                uptime = tmp.ToString();

            tmp = null;
        }
        return uptime;
    }

    /// <summary>
    /// Formats the millisecond count from GetTickCount64 by peeling off whole years, days, hours,
    /// minutes and seconds in turn, each step keeping the remainder for the next.
    /// </summary>
    private string getUptime()
    {
        string uptime;
        // Units are milliseconds, matching GetTickCount64; a year is taken as 365 days.
        const double SecondTicks = 1000, MinuteTicks = 60000, HourTicks = MinuteTicks * 60, DayTicks = HourTicks * 24, YearTicks = DayTicks * 365;

        string sYears = string.Empty;
        string sDays = string.Empty;
        string sHours = string.Empty;
        string sMinutes = string.Empty;
        string sSeconds = string.Empty;

        ulong years, days;
        byte hours, minutes, seconds;
        double ticks;

        // GetTickCount64 does not wrap after 49.7 days as the 32-bit Environment.TickCount does.
        ulong tickCount = GetTickCount64();

        // The ulong divided by a double yields a double, and the cast truncates it. For example,
        // 93,784,000 ms gives 0 years, then 1 day (remainder 7,384,000), 2 hours (184,000), 3
        // minutes (4,000) and 4 seconds.
        years = (uint)(tickCount / YearTicks);
        ticks = tickCount - years * YearTicks;

        days = (uint)(ticks / DayTicks);
        ticks = ticks - days * DayTicks;

        // After the day remainder is taken, hours stay below 24, and minutes and seconds stay
        // below 60, so each fits in a byte.
        hours = (byte)(ticks / HourTicks);
        ticks -= hours * HourTicks;

        minutes = (byte)(ticks / MinuteTicks);
        ticks -= minutes * MinuteTicks;

        seconds = (byte)(ticks / SecondTicks);

        // Years, hours, minutes and seconds are left out when zero, while days always appear (as
        // "0 days, " when zero). The plural applies only above 1.
        if (years > 0)
        {
            if (years > 1)
                sYears = years + " years, ";
            else
                sYears = years + " year, ";
        }
        else
            sYears = string.Empty;

        if (days > 0)
        {
            if (days > 1)
                sDays = days + " days, ";
            else
                sDays = days + " day, ";
        }
        else
            sDays = "0 days, ";

        if (hours > 0)
        {
            if (hours > 1)
                sHours = hours + " hours, ";
            else
                sHours = hours + " hour, ";
        }
        else
            sHours = string.Empty;

        if (minutes > 0)
        {
            if (minutes > 1)
                sMinutes = minutes + " minutes, ";
            else
                sMinutes = minutes + " minute, ";
        }
        else
            sMinutes = string.Empty;

        if (seconds > 0)
        {
            if (seconds > 1)
                sSeconds = " " + seconds + " seconds";
            else
                sSeconds = " " + seconds + " second";
        }
        else
            sSeconds = string.Empty;

        // Parts join in fixed order. With all of them zero, the result is just "0 days, ".
        uptime = sYears + sDays + sHours + sMinutes + sSeconds;

        return uptime;
    }
}

using System;
using System.Management;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace MiteVio.SystemInformation
{
    /// <summary>
    /// Returns information about the operating system.
    /// </summary>
	public class OSInformation
	{
        #region External
        /// <summary>
        /// Gets information about the installed operating system.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

        /// <summary>
        /// Gets system metrus
        /// </summary>
        [DllImport("user32.dll")]
        static extern Int32 GetSystemMetrics(Int32 nIndex);

        /// <summary>
        /// Retrieves the product type for the operating system on the local computer, and maps the type to the product types supported by the operating system. 
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool GetProductInfo(Int32 dwOSMajorVersion, Int32 dwOSMinorVersion, Int32 dwSpMajorVersion, Int32 dwSpMinorVersion, out Int32 dwReturnedProductType);

        /// <summary>
        /// Gets the milliseconds since the system was started.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern UInt64 GetTickCount64();

        #endregion

        #region Structs

        /// <summary>
        /// Contains information about the operating system version and product editions.
        /// </summary>
        public struct OSVERSIONINFO
        {
            public Int32 dwOSVersionInfoSize;
            public Int32 dwMajorVersion;
            public Int32 dwMinorVersion;
            public Int32 dwBuildNumber;
            public Int32 dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        /// <summary>
        /// Contains information about the operating system version and product editions.
        /// </summary>
        public struct OSVERSIONINFOEX
        {
            public Int32 dwOSVersionInfoSize;
            public Int32 dwMajorVersion;
            public Int32 dwMinorVersion;
            public Int32 dwBuildNumber;
            public Int32 dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public UInt16 wServicePackMajor;
            public UInt16 wServicePackMinor;
            public UInt16 wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        /// <summary>
        /// Suite flags
        /// </summary>
        public enum SUITE_TYPE : int
        {
            SmallBusiness,
            Enterprise,
            BackOffice,
            CommunicationsServer,
            TerminalServer,
            SmallBusinessRestricted,
            EmbeddedNT,
            DataCenter,
            SingleUserTS,
            Personal,
            Blade,
            EmbeddedRestricted,
            SecurityAppliance,
            MaxSuiteType
        }

        #endregion

        #region Operating System version information class

        /// <summary>
        /// Reports operating system version information.
        /// </summary>
        public class OSVersionInformation
        {
            /// <summary>
            /// Gets information about the installed operating system.
            /// </summary>
            [DllImport("kernel32.dll")]
            private static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

            /// <summary>
            /// Gets system metrics.
            /// </summary>
            [DllImport("user32.dll")]
            static extern Int32 GetSystemMetrics(Int32 nIndex);

            /// <summary>
            /// Retrieves the product type for the operating system on the local computer.
            /// </summary>
            [DllImport("kernel32.dll")]
            private static extern bool GetProductInfo(Int32 dwOSMajorVersion, Int32 dwOSMinorVersion, Int32 dwSpMajorVersion, Int32 dwSpMinorVersion, out Int32 dwReturnedProductType);

            /// <summary>
            /// Suite types.
            /// </summary>
            [FlagsAttribute()]
            public enum VER_SUITE : uint
            {
                VER_SERVER_NT = 0x80000000,
                VER_WORKSTATION_NT = 0x40000000,
                VER_SUITE_SMALLBUSINESS = 0x00000001,
                VER_SUITE_ENTERPRISE = 0x00000002,
                VER_SUITE_BACKOFFICE = 0x00000004,
                VER_SUITE_COMMUNICATIONS = 0x00000008,
                VER_SUITE_TERMINAL = 0x00000010,
                VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020,
                VER_SUITE_EMBEDDEDNT = 0x00000040,
                VER_SUITE_DATACENTER = 0x00000080,
                VER_SUITE_SINGLEUSERTS = 0x00000100,
                VER_SUITE_PERSONAL = 0x00000200,
                VER_SUITE_BLADE = 0x00000400,
                VER_SUITE_EMBEDDED_RESTRICTED = 0x00000800,
                VER_SUITE_SECURITY_APPLIANCE = 0x00001000,
                VER_SUITE_STORAGE_SERVER = 0x00002000,
                VER_SUITE_COMPUTE_SERVER = 0x00004000
            }

            /// <summary>
            /// Product types as returned by invoking GetProductInfo.
            /// </summary>
            [FlagsAttribute()]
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
                PRODUCT_ENTERPRISE_SERVER = 0x0000000a,
                PRODUCT_STARTER = 0x0000000b,
                PRODUCT_DATACENTER_SERVER_CORE = 0x0000000c,
                PRODUCT_STANDARD_SERVER_CORE = 0x0000000d,
                PRODUCT_ENTERPRISE_SERVER_CORE = 0x0000000e,
                PRODUCT_ENTERPRISE_SERVER_IA64 = 0x0000000f,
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
                PRODUCT_UNLICENSED = 0xABCDABCD
            }

            /// <summary>
            /// System metrics accessed by calling the GetSystemMetrics function.
            /// </summary>
            public enum SYSTEM_METRICS : int 
            {
                SM_DEBUG = 22,
                SM_PENWINDOWS = 41,
                SM_CLEANBOOT = 67,
                SM_CMONITORS = 80,
                SM_TABLETPC = 86,
                SM_MEDIACENTER = 87,
                SM_STARTER = 88,
                SM_SERVERR2 = 89,
                SM_REMOTESESSION = 0x1000
            }

            //instance variables
            private string operatingSystem, edition, servicePack, version, build;
            private PlatformID platform;
            private Version osVersion;

            /// <summary>
            /// Constructor
            /// </summary>
            public OSVersionInformation()
            {
                OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();

                // The native call reads this size to tell the basic structure from the extended
                // one; it must be set before GetVersionEx or the service pack, suite and product
                // type fields are not filled.
                osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));

                // When this returns false the structure fields stay at their defaults, so every
                // later use of osVersionInfo is guarded by pversionInfo except the default case of
                // the major-version switch.
                bool pversionInfo = GetVersionEx(ref osVersionInfo);

                platform = Environment.OSVersion.Platform;
                osVersion = Environment.OSVersion.Version;

                int major = osVersion.Major;
                int minor = osVersion.Minor;
                int Win32BuildNumber = osVersion.Build;

                // Example: version 6.1.7601 gives "6.1.7601"; the revision number is left out.
                version = major + "." + minor + "." + Win32BuildNumber;

                build = getBuildLab();

                // If GetVersionEx fails servicePack stays null, and the empty-string check at the
                // end of the constructor does not replace null.
                if (pversionInfo)
                {
                    //os does not have any service packs
                    if (osVersionInfo.wServicePackMajor == 0 && osVersionInfo.wServicePackMinor == 0)
                    {
                        servicePack = "No service packs reported";
                    }
                    else if (osVersionInfo.wServicePackMinor == 0)
                    {
                        servicePack = "Service Pack " + osVersionInfo.wServicePackMajor;
                    } //end if..else
                    else
                    {
                        // Major and minor are joined by a dot, so major 2 and minor 1 read as
                        // "Service Pack 2.1".
                        servicePack = "Service Pack " + osVersionInfo.wServicePackMajor + "." + osVersionInfo.wServicePackMinor;
                    } //end else
                }

                //Windows 98 and XP or higher
                switch (platform)
                {
                    case PlatformID.Win32Windows:
                        switch (minor)
                        {
                            case 0:
                                operatingSystem = "Windows 95";
                                break;
                            case 10:
                                // Windows 98 Second Edition is build 2222 ("2222 A"); the first
                                // edition is build 1998.
                                if (Win32BuildNumber == 2222)
                                {
                                    operatingSystem = "Windows 98 Second Edition";
                                }
                                else
                                {
                                    operatingSystem = "Windows 98";
                                }//end if..else
                                if (pversionInfo)
                                {
                                    edition = osVersionInfo.szCSDVersion;
                                }
                                break;
                            case 90:
                                operatingSystem = "Windows Me";
                                break;
                        } //end switch (minor)
                        break;
                    case PlatformID.Win32NT:
                        
                        switch (major)
                        {
                            //Windows NT 4 and lower
                            case 4:
                                operatingSystem = "Windows NT";//applies to any version of NT
                                if (pversionInfo)
                                {
                                    switch (osVersionInfo.wProductType)
                                    {
                                        //Windows NT Workstation
                                        case 1:
                                            edition = "Workstation";
                                            break;
                                        case 3:
                                            if (osVersionInfo.wSuiteMask == (int)VER_SUITE.VER_SUITE_ENTERPRISE)
                                            {
                                                edition = "Advanced Server";
                                            }
                                            else
                                            {
                                                edition = "Standard Server";
                                            }//end if..else
                                            break;
                                    }//end switch (osVersionInfo.wProductType)
                                }
                                break;

                            //Windows 2000, XP and Server 2003
                            case 5://major version
                                switch (minor)
                                {
                                    //Windows 2000 or Windows 2000 pro or advanced server or datacenter server
                                    case 0:
                                        operatingSystem = "Windows 2000";
                                        if (pversionInfo)
                                        {
                                            switch (osVersionInfo.wProductType)
                                            {
                                                //Windows 2000 Professional
                                                case 1:
                                                    edition = "Professional Edition";
                                                    break;
                                                case 3:
                                                    edition = "Standard Edition";
                                                    // Runs after the default edition is set, so any
                                                    // suite flag found replaces "Standard Edition".
                                                    InterpretServerProductSuiteFlags(osVersionInfo);
                                                    break;
                                            }//end switch (osVersionInfo.wProductType)
                                        }//end if
                                        break;

                                        //Windows XP Family
                                    case 1:
                                        //Operating system found is XP
                                        operatingSystem = "Windows XP";

                                        //Get XP flavor
                                        //bool version will be set based on
                                        //result of call to the GetVersionEx method
                                        if (pversionInfo)
                                        {
                                            // Tests the personal bit alone, as other suite bits
                                            // may be set beside it.
                                            if ((osVersionInfo.wSuiteMask & (int)VER_SUITE.VER_SUITE_PERSONAL) != 0)
                                            {
                                                edition = "Home Edition";
                                            } //end second if
                                            else
                                            {
                                                edition = "Professional Edition";
                                            } // end else
                                        }
                                        //code to get specific flavor of XP
                                        GetWindowsVer5ProductEditions();
                                        break;

                                        //Windows Server 2003 Family
                                    case 2:
                                        //Operating system found is Server 2003
                                        operatingSystem = "Windows Server 2003";
                                        // call to get product edition
                                        GetWindowsVer5ProductEditions();
                                        //Version 5.2 on a workstation is the 64-bit edition of XP
                                        if (pversionInfo && osVersionInfo.wProductType == 1)
                                        {
                                            operatingSystem = "Windows XP";
                                            edition = "Professional x64 Edition";
                                        }
                                        else if (pversionInfo)
                                        {
                                            edition = "Standard Edition";
                                            InterpretServerProductSuiteFlags(osVersionInfo);
                                        } //end if
                                        break;
                                } //end switch(minor)
                                break;

                            case 6:
                                //Operating system found is Vista or Longhorn
                                operatingSystem = "Windows Vista or Server 2007";

                                GetProductInformation();
                                //GetProductInformation names Vista's releases; a later minor
                                //version is named here
                                if (minor == 1)
                                {
                                    operatingSystem = "Windows 7 or Server 2008 R2";
                                }
                                else if (minor > 1)
                                {
                                    operatingSystem = "Unknown Windows Version";
                                } //end if..else
                                // The server check uses the product type, as a client's default
                                // name also holds "Server"; 1 is a workstation.
                                if (pversionInfo && osVersionInfo.wProductType != 1)
                                {
                                    InterpretServerProductSuiteFlags(osVersionInfo);
                                } //end if
                                break;
                            default:
                                operatingSystem = "Unknown Windows Version";
                                // Example: suite mask 0x110 is shown as "(0x110)"; if GetVersionEx
                                // failed the mask is zero and this shows "(0x0)".
                                edition = "(0x" + osVersionInfo.wSuiteMask.ToString("x") + ")";
                                break;
                        } //end switch(major)
                        break;
                } //end switch(platform)

                //set to uknown if no edition detected
                if (edition == "")
                {
                    edition = "No editions known";
                } // end if
                if (servicePack == "")
                {
                    servicePack = "No service pack detected";
                } // end if
            }

            /// <summary>
            /// Creates a string with the OS' build number.
            /// </summary>
            /// <returns></returns>
            private string getBuildLab()
            {
                string result="";
                RegistryKey myKey = null;

                try
                {
                    // The key is opened by its whole path, so it is the only key to close in
                    // finally; a missing key returns null and the next call throws, which is
                    // turned into "Unknown".
                    myKey = Registry.LocalMachine;
                    myKey = myKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                    // A missing BuildLab value makes GetValue return null and ToString throw, also
                    // producing "Unknown".
                    result = myKey.GetValue("BuildLab").ToString();
                }
                catch (Exception)
                {
                    return "Unknown";
                }
                finally
                {
                    if (myKey != null)
                        myKey.Close();
                }
                return result;
            }

            /// <summary>
            /// Fetches details about the hidden operating system. Valid only for version 6 (vista) and up.
            /// </summary>
            private void GetProductInformation()
            {
                Int32 productType;
                // The product type is queried with fixed arguments 7.0 SP 0.0 rather than the
                // running version numbers.
                bool returnValue = GetProductInfo(7, 0, 0, 0, out productType);

                if (returnValue)
                {
                    // Only the listed Vista and server product types rename operatingSystem;
                    // undefined and unknown types change only the edition.
                    switch (productType)
                    {
                        case (int)PRODUCT_TYPES.PRODUCT_BUSINESS:
                            operatingSystem = "Windows Vista";
                            edition = "Business Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_BUSINESS_N:
                            operatingSystem = "Windows Vista";
                            edition = "Business Edition (European)";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_DATACENTER_SERVER:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Datacenter Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_DATACENTER_SERVER_CORE:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Datacenter Edition (Core)";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_ENTERPRISE:
                            operatingSystem = "Windows Vista";
                            edition = "Enterprise Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_ENTERPRISE_SERVER:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Enterprise Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_ENTERPRISE_SERVER_CORE:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Enterprise Edition (Core)";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_ENTERPRISE_SERVER_IA64:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Enterprise Edition (Itanium)";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_HOME_BASIC:
                            operatingSystem = "Windows Vista";
                            edition = "Home Basic Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_HOME_BASIC_N:
                            operatingSystem = "Windows Vista";
                            edition = "Home Basic Edition (European)";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_HOME_PREMIUM:
                            operatingSystem = "Windows Vista";
                            edition = "Home Premium Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_HOME_SERVER:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Home Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_STANDARD_SERVER:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Standard Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_STANDARD_SERVER_CORE:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Standard Edition (Core)";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_ULTIMATE:
                            operatingSystem = "Windows Vista";
                            edition = "Ultimate Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_WEB_SERVER:
                            operatingSystem = "Windows Server 'Longhorn'";
                            edition = "Web Edition";
                            break;
                        case (int)PRODUCT_TYPES.PRODUCT_UNDEFINED:
                            edition = "Undefined Edition";
                            break;
                        default:
                            edition = "Unknown Edition";
                            break; ;
                    } //end switch(productType)
                } //end if(returnValue)
            }

            /// <summary>
            /// Calls the GetSystemMetrics Interop method with 87, 86 and 89 to detect Windows XP Media Center, Tablet-PC and Server 2003 R2.
            /// </summary>
            private void GetWindowsVer5ProductEditions()
            {
                // Each metric is nonzero when the feature is present and zero otherwise.
                Int32 mediaCenter = GetSystemMetrics((Int32)SYSTEM_METRICS.SM_MEDIACENTER);
                Int32 userTabletPC = GetSystemMetrics((Int32)SYSTEM_METRICS.SM_TABLETPC);
                Int32 serverR2 = GetSystemMetrics((Int32)SYSTEM_METRICS.SM_SERVERR2);

                if (serverR2 != 0)
                {
                    operatingSystem = "Windows Server 2003 R2";
                } //end if(serverR2

                if (userTabletPC != 0)
                {
                    edition = "Tablet PC Edition";
                } //end if(userTabletPC

                // Checked after the Tablet PC test, so a system reporting both ends up as Media
                // Center Edition.
                if (mediaCenter != 0)
                {
                    edition = "Media Center Edition";
                } //end if(mediaCenter
            }

            /// <summary>
            /// Method which detect what type of server was detected.
            /// </summary>
            /// <param name="osvi">Contains information about the operating system.</param>
            private void InterpretServerProductSuiteFlags(OSVERSIONINFOEX osvi)
            {
                // The checks form one chain in priority order, so only the first matching suite
                // bit sets the edition; datacenter comes before enterprise, as a Datacenter server
                // sets both bits.
                if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_SMALLBUSINESS) > 0)
                {
                    edition = "Small Business Edition";
                } //end if
                else if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_SMALLBUSINESS_RESTRICTED) > 0)
                {
                    edition = "Small Business Edition";
                } //end else if
                else if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_DATACENTER) > 0)
                {
                    edition = "Datacenter Edition";
                } //end else if
                else if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_ENTERPRISE) > 0)
                {
                    edition = "Enterprise Edition";
                } //end else if
                else if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_BLADE) > 0)
                {
                    edition = "Web Edition";
                } //end else if
                else if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_COMPUTE_SERVER) > 0)
                {
                    edition = "Compute Cluster Edition";
                } //end else if
                else if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_STORAGE_SERVER) > 0)
                {
                    // The server's own name and release are kept, as in "Windows Storage Server 2003".
                    operatingSystem = operatingSystem.Replace("Windows Server", "Windows Storage Server");
                    // Edition is set empty here, so the end of the constructor turns it into "No
                    // editions known" unless the terminal flag below appends text.
                    edition = "";
                } //end else if
                else
                {
                    edition = "Standard Edition";
                } //end else if

                // Checked on its own after the chain, so the Terminal Server suffix combines with
                // any edition; example: mask 0x12 gives "Enterprise Edition with Terminal Server".
                if ((osvi.wSuiteMask & (Int32)VER_SUITE.VER_SUITE_TERMINAL) > 0)
                {
                    edition += " with Terminal Server";
                } //end if
            }

            /// <summary>
            /// Returns the operating system's name.
            /// </summary>
            public string OperatingSystem
            {
                get
                {
                    return operatingSystem;
                }
            }

            /// <summary>
            /// Returns the operating system's product edition.
            /// </summary>
            public string ProductEdition
            {
                get
                {
                    return edition;
                }
            }

            /// <summary>
            /// Returns the operating system's service pack.
            /// </summary>
            public string ServicePack
            {
                get
                {
                    return servicePack;
                }
            }

            /// <summary>
            /// Returns the operating system version string.
            /// </summary>
            public string VersionString
            {
                get
                {
                    return version;
                }
            }

            /// <summary>
            /// Returns the operating system's build.
            /// </summary>
            public string Build
            {
                get
                {
                    return build;
                }
            }

            /// <summary>
            /// Returns the operating system's platform.
            /// </summary>
            public PlatformID Platform
            {
                get
                {
                    return platform;
                }
            }

            /// <summary>
            /// Returns the operating system's version.
            /// </summary>
            public Version Version
            {
                get
                {
                    return osVersion;
                }
            }
        } //end class OSVersionInformation

        #endregion

        #region Start of OSInformation class

        //instance variables
        private OSVersionInformation osInfo;
        private DateTime installDate;
        private string registeredUser;
        private string registeredOrganization;
        private string serialNumber;
        private string uptime, uptimeFromEventLog;
        private DateTime lastBootFromEventLog;
        //wmi bridge to get OS info
        private ManagementClass Win32_OperatingSystem = new ManagementClass("Win32_OperatingSystem");
        private ManagementObjectCollection Win32_OperatingSystemProperties;

        /// <summary>
        /// Constructor
        /// </summary>
        public OSInformation()
		{
            // The instance collection is fetched once and reused by every WMI getter below.
            Win32_OperatingSystemProperties = Win32_OperatingSystem.GetInstances();
            //creates object for operating system version info
            osInfo = new OSVersionInformation();//creates object which returns operating system name, service pack, build and platform
            installDate = getOSInstallDate();
            registeredUser = getRegisteredUser();
            registeredOrganization = getRegisteredCompany();
            serialNumber = getOSSerialNumber();
            // Each getter reads fields set by the ones before it; lastBootFromEventLog must be set
            // before getUptimeFromEventLog so the event log is not scanned twice.
            uptime = getUptime();
            lastBootFromEventLog = getBootDateTimeFromEventLog();
            uptimeFromEventLog = getUptimeFromEventLog();
            // Every getter that reads the collection has run, so its WMI resources are released.
            Win32_OperatingSystemProperties.Dispose();
            Win32_OperatingSystem.Dispose();
		}

        /// <summary>
        /// Returns the operating system's install date and time.
        /// </summary>
        /// <returns>Returns a date time object. Is empty if method fails to return a value.</returns>
        private DateTime getOSInstallDate()
        {
            DateTime result = DateTime.MinValue;
            string strInstallDate = null;

            // Keeps the value from the last instance, so with several instances the earlier ones
            // are ignored.
            foreach (ManagementObject mo in Win32_OperatingSystemProperties)
            {
                strInstallDate = Convert.ToString(mo.GetPropertyValue("InstallDate"));
            } //end foreach if

            if (strInstallDate != null && strInstallDate != "")
            {
                //workstation 2000/XP reports blank, Server2003 works
                strInstallDate = strInstallDate.Substring(4, 2) + "/" + strInstallDate.Substring(6, 2) + "/" + strInstallDate.Substring(0, 4);
                result = DateTime.ParseExact(strInstallDate, "MM/dd/yyyy", CultureInfo.InvariantCulture);
            } // end if
            return result;
        }

        /// <summary>
        /// Gets the registered user name of the OS.
        /// </summary>
        /// <returns>String with the registered user name of the operating system.</returns>
        private string getRegisteredUser()
        {
            string result="";
            try
            {
                foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    result = Convert.ToString(mo.GetPropertyValue("RegisteredUser"));
                    // Stops at the first instance with a non-empty value; if none has one the
                    // result stays empty, and a null property gives an empty string through
                    // Convert.ToString.
                    if (result != "")
                    {
                        break;
                    } //end if
                } //end foreach
            } //end try
            catch (ManagementException)
            {
                result = "No registered user";
            } //end catch
            return result;
        }

        /// <summary>
        /// Returns the name of the registered company of the OS.
        /// </summary>
        /// <returns>String with the company/organization name.</returns>
        private string getRegisteredCompany()
        {
            string result = "";
            try
            {
                foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    result = Convert.ToString(mo.GetPropertyValue("Organization"));
                    if (result != "")
                    {
                        break;
                    }
                } //end foreach
            } //end try
            catch (ManagementException)
            {
                result = "No registered company";
            } //end catch
            return result;
        }

        /// <summary>
        /// Returns the serial number for the operating system.
        /// </summary>
        /// <returns>String with the serial number.</returns>
        private string getOSSerialNumber()
        {
            string result = "";
            try
            {
                foreach (ManagementObject mo in Win32_OperatingSystemProperties)
                {
                    result = Convert.ToString(mo.GetPropertyValue("SerialNumber"));
                    if (result != "")
                    {
                        break;
                    } //end if
                } //end foreach
            } //end try
            catch (ManagementException)
            {
                result = "No serial number found";
            } //end catch
            return result;
        }

        /// <summary>
        /// Returns the OS boot date and time as recorded in the event log. EventID 6009 is related to OS boot. 
        /// </summary>
        /// <returns></returns>
        private DateTime getBootDateTimeFromEventLog()
        {
            DateTime result = DateTime.MinValue;
            EventLog el = null;

            try
            {
                el = new EventLog("System");
                //iterate backwards looking for the EventID 6009 and EventLog
                for (int i = el.Entries.Count - 1; i >= 0; i--)
                {
                    //the logic to get the 6009 event as per below link:
                    //http://support.microsoft.com/default.aspx?scid=kb;en-us;229795&frtest=A 
                    if (((el.Entries[i].InstanceId & 0x3FFFFFFF) == 6009) && (el.Entries[i].Source == "EventLog")
                        && el.Entries[i].EntryType == EventLogEntryType.Information)
                    {
                        result = el.Entries[i].TimeGenerated;
                        break;
                    }
                } //end for
            } //end try
            finally
            {
                if (el != null)
                {
                    el.Close();
                    el.Dispose();
                } //end if
            } //end finally
            // Stays DateTime.MinValue when no matching entry exists; an error opening or reading
            // the log is not caught and propagates out of the constructor.
            return result;
        }

        /// <summary>
        /// Gets OS uptime as recorded in the event log. EventID 6009 is related to OS boot. 
        /// </summary>
        /// <returns></returns>
        private string getUptimeFromEventLog()
        {
            string result = "Unknown";
            DateTime dtBootTime = DateTime.MinValue;

            if (lastBootFromEventLog != DateTime.MinValue)
            {
                dtBootTime = lastBootFromEventLog;
            } //end if
            else
            {
                // Reached when the earlier scan found nothing, so the log is scanned a second time
                // and normally also returns MinValue.
                dtBootTime = getBootDateTimeFromEventLog();
            } //end else

            if (dtBootTime != DateTime.MinValue)
            {
                StringBuilder elapsedTime = new StringBuilder();
                // Boot time and now are both local time, so the span assumes no clock or time zone
                // change since boot.
                TimeSpan span = DateTime.Now - dtBootTime;
                // Only exactly 1 uses the singular; zero and larger values are plural, e.g. "0
                // days, 1 hour, 5 minutes, 30 seconds".
                if (span.Days > 1 || span.Days == 0)
                {
                    elapsedTime.Append(span.Days + " days, ");
                } //end if
                else
                {
                    elapsedTime.Append(span.Days + " day, ");
                }//end else
                if (span.Hours > 1 || span.Hours == 0)
                {
                    elapsedTime.Append(span.Hours + " hours, ");
                } //end if
                else
                {
                    elapsedTime.Append(span.Hours + " hour, ");
                } //end else
                if (span.Minutes > 1 || span.Minutes == 0)
                {
                    elapsedTime.Append(span.Minutes + " minutes, ");
                }//end if
                else
                {
                    elapsedTime.Append(span.Minutes + " minute, ");
                }//end else
                if (span.Seconds > 1 || span.Seconds == 0)
                {
                    elapsedTime.Append(span.Seconds + " seconds");
                }//end if
                else
                {
                    elapsedTime.Append(span.Seconds + " second");
                } //end else

                if (elapsedTime.ToString() != null)
                {
                    result = elapsedTime.ToString();
                } //end if
                elapsedTime = null;
            }

            return result;
        }

        /// <summary>
        /// Fetches the number of years, days, hours, minutes, seconds and milliseconds since bootup.
        /// </summary>
        /// <returns>String with uptime in years, days, hours, minutes and seconds.</returns>
        private string getUptime()
        {
            string booted, strYears, strDays, strHours, strMinutes, strSeconds, strMS;
            double ms;

            //define number of milliseconds in a second, minute, hour and day...
            const double YEARS = 31536000000;
            const double DAYS = 86400000;
            const double HOURS = 3600000;
            const double MINUTES = 60000;
            const double SECONDS = 1000;

            ulong uDay, uHours, uMinutes, uSeconds;
            uint uYear;
            short sMilliseconds;

            //get the uptime in ms from the system, in 64 bits so that it does not wrap after 49.7 days
            ulong uTime = GetTickCount64();

            //convert this ms to years, days, hours, minutes, seconds and ms and store
            //in ulong variables and in ms double
            uYear = (uint)(uTime / YEARS);
            ms = uTime - (uYear * YEARS);

            uDay = (uint)(ms / DAYS);
            ms = ms - (uDay * DAYS);

            // The remainders are below 24, 60 and 60, so the byte casts never truncate.
            uHours = (byte)(ms / HOURS);
            ms = ms - (uHours * HOURS);

            uMinutes = (byte)(ms / MINUTES);
            ms = ms - (uMinutes * MINUTES);

            uSeconds = (byte)(ms / SECONDS);
            ms = ms - (uSeconds * SECONDS);

            sMilliseconds = (short)ms;

            //construct a pretty padded string with the information
            //years...
            if (uYear > 0)
            {
                if (uYear > 1)
                {
                    strYears = uYear + " years, ";
                }
                else
                {
                    strYears = uYear + " year, ";
                }//end else
            }
            else
            {
                strYears = "";
            }//end if..else
            
            //days...
            if (uDay > 0)
            {
                if (uDay > 1)
                {
                    strDays = uDay + " days, ";
                }
                else
                {
                    strDays = uDay + " day, ";
                }//end else
            }
            else
            {
                // Days is the only unit always printed, so a short uptime still starts with "0
                // days, ".
                strDays = "0 days, ";
            }//end if..else
            
            //hours...
            if (uHours > 0)
            {
                if (uHours > 1)
                {
                    strHours = uHours + " hours, ";
                }
                else
                {
                    strHours = uHours + " hour, ";
                }//end else
            }
            else
            {
                strHours = "";
            }//end if..else

            //minutes...
            if (uMinutes > 0)
            {
                if (uMinutes > 1)
                {
                    strMinutes = uMinutes + " minutes, ";
                }
                else
                {
                    strMinutes = uMinutes + " minute, ";
                }//end else
            }
            else
            {
                strMinutes = "";
            }//end if..else

            //seconds...
            if (uSeconds > 0)
            {
                if (uSeconds > 1)
                {
                    strSeconds = " " + uSeconds + " seconds";
                }
                else
                {
                    strSeconds = " " + uSeconds + " second";
                }//end else
            }
            else
            {
                strSeconds = "";
            }//end if..else

            //ms...
            if (sMilliseconds > 0)
            {
                strMS = " " + sMilliseconds + " ms";
            }
            else
            {
                strMS = "";
            }//end if..else

            //put it all together...
            booted = strYears + strDays + strHours + strMinutes + strSeconds;

            return booted;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns an OSVersionInformation class instance.
        /// </summary>
        public OSVersionInformation OSVersion
        {
            get
            {
                return osInfo;
            }
        }

        /// <summary>
        /// Returns the operating system's install date and time.
        /// </summary>
        public DateTime InstallDate
        {
            get
            {
                return installDate;
            }
        }

        /// <summary>
        /// Returns the registered user name.
        /// </summary>
        public string RegisteredUser
        {
            get
            {
                return registeredUser;
            }
        }

        /// <summary>
        /// Returns the name of registered organization.
        /// </summary>
        public string RegisteredOrganization
        {
            get
            {
                return registeredOrganization;
            }
        }

        /// <summary>
        /// Returns the serial number for the operating sytem.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }

        /// <summary>
        /// Returns the the operating system's uptime.
        /// </summary>
        public string Uptime
        {
            get
            {
                return uptime;
            }
        }

        /// <summary>
        /// Returns the time elapsed since the last boot as recorded in the event log.
        /// </summary>
        public string UptimeFromEventLog
        {
            get
            {
                return uptimeFromEventLog;
            }
        }

        /// <summary>
        /// Returns the OS boot date and time as recorded in the event log.
        /// </summary>
        public DateTime LastBootFromEventLog
        {
            get
            {
                return lastBootFromEventLog;
            }
        }

        #endregion
    }
}

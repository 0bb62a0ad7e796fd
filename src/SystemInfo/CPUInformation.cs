using System;
using System.Management; // to get CPU info
using System.Runtime.InteropServices; // for Structure and byte types

namespace SystemInfo
{
    #region CPUInformation class

    /// <summary>
    /// Get CPU specifications, such as CPU name, speed, cache, bus speed, 
    /// socket number, bus width etc.
    /// </summary>
    public class CPUInformation
    {
        /// <summary>
        /// Retrieves information about a currently supported processor 
        /// feature for the computer on which the calling application is running.
        /// </summary>
        /// <param name="ProcessorFeature">
        /// The constant that represents the processor feature.
        /// </param>
        /// <returns>bool 
        /// If the feature is supported, the return value is nonzero.
        /// If the feature is not supported, the return value is zero.
        /// To get extended error information, call GetLastError.
        /// </returns>
        [DllImport("kernel32.dll")]
        static extern bool IsProcessorFeaturePresent(int ProcessorFeature);
            /// <summary>
            /// Processor features that can be queried with IsProcessorFeaturePresent.
            /// </summary>
        public enum ProcessorFeatures
        {

            /// <summary>
            /// On a Pentium, a floating-point precision error can occur in rare circumstances.
            /// </summary>
            PF_FLOATING_POINT_PRECISION_ERRATA = 0,
            /// <summary>
            /// Floating-point operations are emulated using a software emulator.
            /// </summary>
            PF_FLOATING_POINT_EMULATED = 1,
            /// <summary>
            /// The atomic compare and exchange operation (cmpxchg) is available.
            /// </summary>
            PF_COMPARE_EXCHANGE_DOUBLE = 2,
            /// <summary>
            /// The MMX instruction set is available.
            /// </summary>
            PF_MMX_INSTRUCTIONS_AVAILABLE = 3,
            /// <summary>
            /// The SSE instruction set is available.
            /// </summary>
            PF_XMMI_INSTRUCTIONS_AVAILABLE = 6,
            /// <summary>
            /// The 3D-Now instruction set is available.
            /// </summary>
            PF_3DNOW_INSTRUCTIONS_AVAILABLE = 7,
            /// <summary>
            /// The RDTSC instruction is available.
            /// </summary>
            PF_RDTSC_INSTRUCTION_AVAILABLE = 8,
            /// <summary>
            /// The processor is PAE-enabled. For more information, see 
            /// Physical Address Extension.
            /// </summary>
            PF_PAE_ENABLED = 9,
            /// <summary>
            /// The SSE2 instruction set is available.
            /// </summary>
            PF_XMMI64_INSTRUCTIONS_AVAILABLE = 10,
            /// <summary>
            /// Data execution prevention is enabled. For more information, see 
            /// Data Execution Prevention.
            /// </summary>
            PF_NX_ENABLED = 12,
            /// <summary>
            /// The SSE3 instruction set is available.
            /// </summary>
            PF_SSE3_INSTRUCTIONS_AVAILABLE = 13,
            /// <summary>
            /// The atomic compare and exchange 128-bit operation (cmpxchg16b) is available.
            /// </summary>
            PF_COMPARE_EXCHANGE128 = 14,
            /// <summary>
            /// The atomic compare 64 and exchange 128-bit operation (cmp8xchg16) is available.
            /// </summary>
            PF_COMPARE64_EXCHANGE128 = 15,
            /// <summary>
            /// The values match the Win32 PF_* constants passed straight to
            /// IsProcessorFeaturePresent. Gaps such as 4, 5 and 11 simply have no member here, so
            /// the numbers must not be renumbered.
            /// </summary>
            PF_CHANNELS_ENABLED = 16,
        }

        #region Local variables

        /// <summary>
        /// The type of CPU. Uses WMI Data. Example: GenuineIntel
        /// </summary>
        string cpuManufacturer;
        /// <summary>
        /// Name of the CPU.  Uses WMI data; Example: Intel(R) Core(TM)2 CPU          6400  @ 2.13GHz
        /// </summary>
        string cpuName;
        /// <summary>
        /// Description of the CPU. Uses WMI data. Example: x86 Family 6 Model 15 Stepping 2
        /// </summary>
        string cpuDescription;
        /// <summary>
        /// Number of logical CPUs 
        /// </summary>
        string cpuQuantity;
        /// <summary>
        /// Speed of CPU. Uses WMI data. Example: ~2133 MHz
        /// </summary>
        string cpuSpeed;
        /// <summary>
        /// CPU bus speed. Uses WMI data. Example: 265MHz
        /// </summary>
        string busSpeed;
        /// <summary>
        /// Addressing bus width. Uses WMI data/ Example: 64 bits
        /// </summary>
        string busWidthAddressing;
        /// <summary>
        /// Data bus width. Uses WMI data. Example: 64 bits
        /// </summary>
        string busWidthData;
        /// <summary>
        /// The size of the L2 cache. Uses WMI data.  Example: 2048 KB
        /// </summary>
        string l2CacheSize;
        /// <summary>
        /// The speed of the L2 cache. Uses WMI data. Example: ~2133MHz
        /// </summary>
        string l2CacheSpeed;
        /// <summary>
        /// The processor socket. Uses WMI data. Example: SOCKET 775
        /// </summary>
        string cpuSocket;
        /// <summary>
        /// The processor socket upgrade method. Uses WMI data. Example: Other
        /// </summary>
        string cpuUpgradeMethod;
        /// <summary>
        /// The processor ID reported by WMI.
        /// </summary>
        string osCPUID;

        #endregion

        #region Properties

        /// <summary>
        /// Get the CPU manufacturere
        /// </summary>
        public string CPUManufacturer
        {
            get { return cpuManufacturer; }
        }
        /// <summary>
        /// Get the CPU name
        /// </summary>
        public string CPUName
        {
            get { return cpuName; }
        }
        /// <summary>
        /// Get the CPU description
        /// </summary>
        public string CPUDescription
        {
            get { return cpuDescription; }
        }
        /// <summary>
        /// Get the number of CPU
        /// </summary>
        public string CPUQuantity
        {
            get { return cpuQuantity; }
        }
        /// <summary>
        /// Get the CPU speed
        /// </summary>
        public string CPUSpeed
        {
            get { return cpuSpeed; }
        }
        /// <summary>
        /// Get the system bus speed
        /// </summary>
        public string BusSpeed
        {
            get { return busSpeed; }
        }
        /// <summary>
        /// Get the size of L2 cache
        /// </summary>
        public string L2CacheSize
        {
            get { return l2CacheSize; }
        }
        /// <summary>
        /// Get the speed of L2 cache
        /// </summary>
        public string L2CacheSpeed
        {
            get { return l2CacheSpeed; }
        }
        /// <summary>
        /// Get the address bus width
        /// </summary>
        public string BusWidthAddressing
        {
            get { return busWidthAddressing; }
        }
        /// <summary>
        /// Get the data bus width
        /// </summary>
        public string BusWidthData
        {
            get { return busWidthData; }
        }
        /// <summary>
        /// Get the CPU socket
        /// </summary>
        public string CPUSocket
        {
            get { return cpuSocket; }
        }
        /// <summary>
        /// Get the CPU upgrade method
        /// </summary>
        public string CPUUpgradeMethod
        {
            get { return cpuUpgradeMethod; }
        }
        /// <summary>
        /// Operating System CPU ID.
        /// </summary>
        public string OperatingSystemCPUID
        {
            get { return osCPUID; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Fill-up class properties
        /// </summary>
        public CPUInformation()
        {
            // The order matters for one pair: getL2CacheSpeed reads l2CacheSize in its error path,
            // so getL2CacheSize must run before it. Methods without a try/catch can throw out of
            // the constructor.
            cpuManufacturer = getCPUManufacturer();
            cpuName = getCPUName();
            cpuDescription = getCPUDescription();
            cpuQuantity = getLogicalCPUQuantity();
            cpuSpeed = getCPUSpeed();
            busSpeed = getBusSpeed();
            busWidthAddressing = getAddressBusWidth();
            busWidthData = getDataBusWidth();
            l2CacheSize = getL2CacheSize();
            l2CacheSpeed = getL2CacheSpeed();
            cpuSocket = getCPUSocket();
            cpuUpgradeMethod = getCPUUpgradeMethod();
            osCPUID = getOSCPUID();
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Get the CPU manufacturer
        /// </summary>
        /// <returns></returns>
        private string getCPUManufacturer()
        {
            string s = string.Empty;
            // Each query selects a single property and then takes the first property of the first
            // processor only. On a system with several processors, the others are ignored.
            SelectQuery query = new SelectQuery("SELECT Manufacturer FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            
            foreach (ManagementObject managementObject in managementObjectSearch.Get())
            {
                foreach (PropertyData managementProperty in managementObject.Properties)
                {
                    if (String.IsNullOrEmpty(s))
                    {
                        // A null WMI value would throw a NullReferenceException here. This method
                        // has no try/catch, so that exception escapes the constructor.
                        s = managementProperty.Value.ToString();
                        break;
                    }
                }
                break;
            }
            // This line is not in a finally block, so the searcher is not disposed if the loop
            // throws.
            managementObjectSearch.Dispose();

            return s;
        }
        /// <summary>
        /// Get a description of the processor
        /// </summary>
        /// <returns></returns>
        private string getCPUDescription()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT Description FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            
            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            s = managementProperty.Value.ToString();
                            break;
                        }
                    }
                    break;
                }
            }
            catch (Exception)
            {
                // The check only matters if the failure came after s was set. On an exception
                // before any value was read, the fallback text is used.
                if (String.IsNullOrEmpty(s))
                {
                    s = "No CPU description found";
                }
            }
            finally
            {
                managementObjectSearch.Dispose();
            }

            return s;
        }
        /// <summary>
        /// Get processor name
        /// </summary>
        /// <returns></returns>
        private string getCPUName()
        {
            // This property is tricky because it may not report the processor name and speed accurately.
            // The processor name and speed are reported from the processor BIOS and cannot be changed through software.
            // On some computers, the ProcessorName property reports the name of the processor without
            // providing the processor speed in Megahertz or Gigahertz.
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT Name FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);

            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            s = managementProperty.Value.ToString();
                            break;
                        }
                    }
                    break;
                }
            }
            catch
            {
                if (String.IsNullOrEmpty(s))
                {
                    s = "No CPU name found";
                }
            }
            finally
            {
                managementObjectSearch.Dispose();
            }

            // The spacing is normalised first, and the trademark marks are removed afterwards.
            // Removing "(R)" and "(TM)" can leave new double spaces, because RemoveExtraWhitespace
            // has already run. For example, "Intel(R) Core(TM)2" becomes "Intel Core2".
            s = s.Trim();
            s = Helpers.RemoveExtraWhitespace(s);
            s = s.Replace("(R)", string.Empty);
            s = s.Replace("(TM)", string.Empty);

            return s;
        }
        /// <summary>
        /// Get CPU speed
        /// </summary>
        /// <returns></returns>
        private string getCPUSpeed()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT MaxClockSpeed FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);

            foreach (ManagementObject managementObject in managementObjectSearch.Get())
            {
                foreach (PropertyData managementProperty in managementObject.Properties)
                {
                    if (String.IsNullOrEmpty(s))
                    {
                        // MaxClockSpeed is in MHz. The tilde marks the value as nominal, for
                        // example "~2133 MHz".
                        s = "~" + managementProperty.Value.ToString() + " MHz";
                        break;
                    }
                }
                break;
            }
            managementObjectSearch.Dispose();

            return s;
        }
        /// <summary>
        /// Get bus speed
        /// </summary>
        /// <returns></returns>
        private string getBusSpeed()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT ExtClock FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            
            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            // ExtClock is the external clock in MHz, for example 266 gives "266
                            // MHz".
                            s = managementProperty.Value.ToString() + " MHz";
                            break;
                        }
                    }
                    break;
                }
            }
            catch (Exception)
            {
                if (String.IsNullOrEmpty(s))
                {
                    s = "Unknown bus speed";
                }
            }
            finally
            {
                managementObjectSearch.Dispose();
            }

            return s;
        }
        /// <summary>
        /// Get the processor cache size
        /// </summary>
        /// <returns></returns>
        private string getL2CacheSize()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT L2CacheSize FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            
            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            // L2CacheSize is reported in kilobytes. The exact "0 KB" form produced
                            // here is what getL2CacheSpeed compares against.
                            s = managementProperty.Value.ToString() + " KB";
                            break;
                        }
                    }
                    break;
                }
            }
            catch (Exception)
            {
                s = "Unknown L2 cache size";
            }
            finally
            {
                managementObjectSearch.Dispose();
            }

            return s;
        }
        /// <summary>
        /// Get L2 cache speed
        /// </summary>
        /// <returns></returns>
        private string getL2CacheSpeed()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT L2CacheSpeed FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        // This is the only getter that guards against a null property value, so a
                        // processor without a reported cache speed falls through to the "[Unable
                        // to determine cache speed]" text below, not to an exception.
                        if ((String.IsNullOrEmpty(s)) && (managementProperty != null) && (managementProperty.Value != null))
                        {
                            s = "~" + managementProperty.Value.ToString() + " MHz";
                            break;
                        }
                    }
                    break;
                }
            }
            catch (SystemException)
            {
                // This depends on getL2CacheSize having already run. If l2CacheSize were still
                // null, this line would throw inside the catch block.
                if (this.l2CacheSize.ToUpper() == "0 KB")
                {
                    return "No integrated L2 Cache reported";
                }
                return "[Unable to determine cache speed]";
            }
            finally
            {
                if (managementObjectSearch != null)
                {
                    managementObjectSearch.Dispose();
                }
            }
            if (String.IsNullOrEmpty(s))
            {
                s = "[Unable to determine cache speed]";
            }
            return s;
        }
        /// <summary>
        /// Get the CPU quantity
        /// </summary>
        /// <returns></returns>
        private string getLogicalCPUQuantity()
        {
            int r = 0;
            SelectQuery query = new SelectQuery("SELECT DeviceID FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);

            foreach (ManagementObject managementObject in managementObjectSearch.Get())
            {
                // Each returned object is one logical processor.
                r++;
            }

            managementObjectSearch.Dispose();

            return r.ToString();
        }
        /// <summary>
        /// Get the CPU width address bus
        /// </summary>
        /// <returns></returns>
        private string getAddressBusWidth()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT AddressWidth FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);

            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            s = managementProperty.Value.ToString() + " bits";
                            break;
                        }
                    }
                    break;
                }
            }
            catch (Exception)
            {
                if (String.IsNullOrEmpty(s))
                {
                    s = "Unable to determine address bus width";
                }
            }
            finally
            {
                managementObjectSearch.Dispose();
            }

            return s;
        }
        /// <summary>
        /// Get the CPU width data bus
        /// </summary>
        /// <returns></returns>
        private string getDataBusWidth()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT DataWidth FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);

            try
            {
                foreach (ManagementObject managementObject in managementObjectSearch.Get())
                {
                    foreach (PropertyData managementProperty in managementObject.Properties)
                    {
                        if (String.IsNullOrEmpty(s))
                        {
                            s = managementProperty.Value.ToString() + " bits";
                            break;
                        }
                    }
                    break;
                }
            }
            catch (Exception)
            {
                if (String.IsNullOrEmpty(s))
                {
                    s = "Unable to determine data bus width";
                }
            }
            finally
            {
                managementObjectSearch.Dispose();
            }

            return s;
        }
        /// <summary>
        /// Get the CPU socket
        /// </summary>
        /// <returns></returns>
        private string getCPUSocket()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT SocketDesignation FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            
            foreach (ManagementObject managementObject in managementObjectSearch.Get())
            {
                foreach (PropertyData managementProperty in managementObject.Properties)
                {
                    if (String.IsNullOrEmpty(s))
                    {
                        s = managementProperty.Value.ToString();
                        break;
                    }
                }
                break;
            }

            managementObjectSearch.Dispose();

            return s;
        }
        /// <summary>
        /// Get the CPU upgrade method
        /// </summary>
        /// <returns></returns>
        private string getCPUUpgradeMethod()
        {
            int upgradeMethod = 0;
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT UpgradeMethod FROM Win32_Processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);

            foreach (ManagementObject managementObject in managementObjectSearch.Get())
            {
                foreach (PropertyData managementProperty in managementObject.Properties)
                {
                    if (String.IsNullOrEmpty(s))
                    {
                        s = managementProperty.Value.ToString();
                        break;
                    }
                }
                break;
            }

            // Convert.ToInt16 on an empty string throws a FormatException, which happens when no
            // processor is returned. A value of 0 converts to 0, which takes the "Unknown" branch.
            upgradeMethod = System.Convert.ToInt16(s);
            // The mapping follows the Win32_Processor UpgradeMethod codes from 1 to 12.
            // Out-of-range values and code 2 all read "Unknown".
            if (upgradeMethod < 1)
            {
                s = "Unknown";
            }
            else if (upgradeMethod > 12)
            {
                s = "Unknown";
            }
            else if (upgradeMethod == 1)
            {
                s = "Other";
            }
            else if (upgradeMethod == 2)
            {
                s = "Unknown";
            }
            else if (upgradeMethod == 3)
            {
                s = "Daughter Board";
            }
            else if (upgradeMethod == 4)
            {
                s = "ZIF Socket";
            }
            else if (upgradeMethod == 5)
            {
                s = "Replacement/Piggy Back";
            }
            else if (upgradeMethod == 6)
            {
                s = "None";
            }
            else if (upgradeMethod == 7)
            {
                s = "LIF Socket";
            }
            else if (upgradeMethod == 8)
            {
                s = "Slot 1";
            }
            else if (upgradeMethod == 9)
            {
                s = "Slot 2";
            }
            else if (upgradeMethod == 10)
            {
                s = "370 Pin Socket";
            }
            else if (upgradeMethod == 11)
            {
                s = "Slot A";
            }
            else if (upgradeMethod == 12)
            {
                s = "Slot M";
            }

            managementObjectSearch.Dispose();

            return s;
        }
        /// <summary>
        /// Get the operating system CPU ID.
        /// </summary>
        /// <returns></returns>
        private string getOSCPUID()
        {
            string s = string.Empty;
            SelectQuery query = new SelectQuery("SELECT ProcessorID FROM win32_processor");
            ManagementObjectSearcher managementObjectSearch = new ManagementObjectSearcher(query);
            foreach (ManagementObject managementObject in managementObjectSearch.Get())
            {
                foreach (PropertyData managementProperty in managementObject.Properties)
                {
                    // Unlike the other getters, there is no empty check here. A null ProcessorID,
                    // which some virtual machines report, gives an empty string.
                    s = Convert.ToString(managementProperty.Value);
                    break;
                }
                break;
            }
            managementObjectSearch.Dispose();
            return s;
        }
        /// <summary>
        /// Is Data Execution Prevention (DEP) enabled?
        /// </summary>
        /// <returns></returns>
        public bool IsDataExecutionPreventionEnabled()
        {
            // These call kernel32 directly, with no WMI involved. They report on the machine
            // running this process and are evaluated on every call, not cached.
            return IsProcessorFeaturePresent((int)ProcessorFeatures.PF_NX_ENABLED);
        }
        /// <summary>
        /// Get RDTSC instruction availablity
        /// </summary>
        /// <returns></returns>
        public bool IsRdtscInstructionAvailable()
        {
            return IsProcessorFeaturePresent((int)ProcessorFeatures.PF_RDTSC_INSTRUCTION_AVAILABLE);
        }
        /// <summary>
        /// Is PAE enabled?
        /// </summary>
        /// <returns></returns>
        public bool IsPaeEnabled()
        {
            return IsProcessorFeaturePresent((int)ProcessorFeatures.PF_PAE_ENABLED);
        }

        #endregion
    }

    #endregion
}

/*
 * Gathers physical memory figures once, at construction, from WMI queries and exposes them as
 * display strings in megabytes or percent. The two query methods store their results in long
 * fields that the used and load calculations read, so the constructor must call the total and free
 * queries before those two. Only the process working set is read anew on each property access.
 */
using System;
using System.Management;
namespace SystemInfo
{
    public class MemoryInformation
    {
        private string physicalMemoryInstalled;
        private string physicalMemoryFree;
        private string physicalMemoryUsed;
        private string physicalMemoryLoad;

        /// <summary>
        /// Total and free physical memory in whole megabytes, set by the two query methods and read
        /// by the used and load calculations.
        /// </summary>
        private long longPhysicalMemoryTotal;
        private long longPhysicalMemoryFree;

         public string PhysicalMemoryInstalled { get { return physicalMemoryInstalled; } }
         public string PhysicalMemoryFree { get { return physicalMemoryFree; } }
         public string PhysicalMemoryLoad { get { return physicalMemoryLoad; } }
         public string PhysicalMemoryUsed { get { return physicalMemoryUsed; } }
         /// <summary>
         /// Formats with group separators, so a working set of 12345678 bytes reads "12,345,678
         /// bytes" under an English culture.
         /// </summary>
         public string ProcessWorkingMemory { get { return Environment.WorkingSet.ToString("#,#") + " bytes"; } }

        public MemoryInformation()
        {
            physicalMemoryInstalled = getTotalPhysicalMemory();
            physicalMemoryFree = getFreePhysicalMemory();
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
            Int64 number = Convert.ToInt64(memory);
            // Converts bytes to megabytes and adds one: 8589934592 bytes gives 8192 + 1 = 8193 MB.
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
            // WMI reports FreePhysicalMemory in kilobytes, so one division gives megabytes:
            // 2097152 KB gives 2048 MB.
            longPhysicalMemoryFree = number / 1024;
            memory = longPhysicalMemoryFree.ToString() + " MB";
            objectSearcher.Dispose();

            return memory;
        }

        private string getUsedPhysicalMemory()
        {
            // Subtracts the stored megabyte figures, e.g. 8193 - 2048 = 6145 MB, so both fields
            // must already be set.
            return (longPhysicalMemoryTotal - longPhysicalMemoryFree).ToString() + " MB";
        }

        private string getPhysicalMemoryLoad()
        {
            // Load is the percentage that is not free: with 2048 of 8193 MB free, 100 - 24.99695
            // gives "75.003%".
            return (100 - (((double)longPhysicalMemoryFree / longPhysicalMemoryTotal) * 100)).ToString("#,#.###") + "%";

        }
    }
}

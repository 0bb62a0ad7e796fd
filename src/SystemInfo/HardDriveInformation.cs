/*
 * Gathers drive information in two separate ways. The constructor queries the three WMI classes
 * once, builds a DiskDrive for each logical disk described as a local fixed disk by handing it the
 * shared collections, then disposes them. GetDiskSpaceInfo asks GetDiskFreeSpaceEx about one drive
 * root and stores three byte counts and a validity flag, which stay zero and false until it is
 * called.
 */
using System.Management;
using System.Runtime.InteropServices;
using System.Collections;
namespace SystemInfo
{
    public class HardDriveInformation
    {

        private ArrayList diskDrivesArray;
        private bool diskSpaceInfoValid;
        private string drive;
        private ulong freeBytesAvailableToCaller;
        private ulong totalNumberOfBytes;
        private ulong totalNumberOfFreeBytes;

        /// <summary>
        /// Fills the caller's free bytes, which quotas can make smaller than the total free bytes,
        /// then the volume size and the total free bytes, through the ref arguments, and returns
        /// false on failure.
        /// </summary>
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
            ManagementClass logicalDisk;
            ManagementClass physicalDisk;
            ManagementClass logicalDiskToPartition;
            ManagementObjectCollection logicalDisks;
            ManagementObjectCollection physicalDisks;
            ManagementObjectCollection logicalDiskToPartitions;

            logicalDisk = new ManagementClass("Win32_LogicalDisk");
            logicalDisks = logicalDisk.GetInstances();
            physicalDisk = new ManagementClass("Win32_DiskDrive");
            physicalDisks = physicalDisk.GetInstances();
            logicalDiskToPartition = new ManagementClass("Win32_LogicalDiskToPartition");
            logicalDiskToPartitions = logicalDiskToPartition.GetInstances();
            diskDrivesArray = new ArrayList();

            foreach (ManagementObject logicalDrive in logicalDisks)
            {
                if ((string)logicalDrive.GetPropertyValue("Description") == "Local Fixed Disk")
                {
                    diskDrivesArray.Add(new DiskDrive((string)logicalDrive.GetPropertyValue("Name"), logicalDisks, physicalDisks, logicalDiskToPartitions));
                }
            }
            // Disposal waits until every DiskDrive is built, because each reads the shared
            // collections inside its constructor.
            logicalDisk.Dispose();
            physicalDisk.Dispose();
            logicalDiskToPartition.Dispose();
            logicalDisks.Dispose();
            physicalDisks.Dispose();
            logicalDiskToPartitions.Dispose();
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
            diskSpaceInfoValid = false;
            if (drive != null)
            {
                // Only the first character counts and it must be upper-case A to Z: "D:" queries
                // "D:\", "d:" leaves the flag false, and an empty string makes ToCharArray throw.
                char driveLetter = drive.ToCharArray(0, 1)[0];
                if (driveLetter >= 'A' && driveLetter <= 'Z')
                {
                    if (getDiskSpaceInfo(driveLetter + ":\\"))
                    {
                        diskSpaceInfoValid = true;
                    }
                }
            }
        }
    }
}

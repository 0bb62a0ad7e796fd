/*
 * Describes one logical drive from three WMI collections: Win32_LogicalDisk rows supply label,
 * description, file system, size and free space, and Win32_LogicalDiskToPartition links the drive
 * to a physical disk whose Win32_DiskDrive row supplies the model. Every value is read once, in a
 * constructor, and the properties only return the stored fields. The logical-disk values each come
 * from their own linear scan matching Name exactly. The constructors either query the collections
 * themselves or take ones the caller already holds; a name absent from the logical disks leaves
 * every string null and every number zero.
 */
using System;
using System.Management;
namespace SystemInfo
{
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
        /// <summary>
        /// Snapshots shared by the lookup helpers below; each holds every instance of its WMI
        /// class, not only this drive's.
        /// </summary>
        private ManagementObjectCollection disks;
        private ManagementObjectCollection diskDrives;
        private ManagementObjectCollection logicalDiskToPartitions;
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
        private ManagementClass logicalDiskToPartitionClass = new ManagementClass("Win32_LogicalDiskToPartition");
        
        /// <summary>
        /// Queries all three collections but looks up no drive, so every string stays empty rather
        /// than null and every number zero.
        /// </summary>
        public DiskDrive()
        {
            disks = diskClass.GetInstances();
            diskDrives = diskDriveClass.GetInstances();
            logicalDiskToPartitions = logicalDiskToPartitionClass.GetInstances();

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
            logicalDiskToPartitions = logicalDiskToPartitionClass.GetInstances();

            // Checking existence first means the lookups run only for a name present among the
            // logical disks, such as "C:"; "c:" or "C:\" fail the exact comparison and take the
            // null branch below.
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

        /// <summary>
        /// These collections belong to the caller, which may dispose them once construction ends,
        /// so every value is read here; the three classes created by the field initializers are
        /// disposed without being queried.
        /// </summary>
        public DiskDrive(string drive, ManagementObjectCollection Win32_LogicalDisks, ManagementObjectCollection Win32_DiskDrives, ManagementObjectCollection Win32_LogicalDiskToPartitions)
        {
            disks = Win32_LogicalDisks;
            diskDrives = Win32_DiskDrives;
            logicalDiskToPartitions = Win32_LogicalDiskToPartitions;
            diskClass.Dispose();
            diskDriveClass.Dispose();
            logicalDiskToPartitionClass.Dispose();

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
                // The string == compares ordinally and case-sensitively against the WMI Name,
                // which has the form letter and colon.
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
                    // A null VolumeName makes ToString throw, and the exception leaves the
                    // constructor.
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
        /// Maps the drive to its physical disk in two scans: a link whose Dependent text contains
        /// DeviceID="C:" matches drive "C:", and its Antecedent text, for example one containing
        /// Disk #0, gives the single character after "Disk #", so the name looked up among the
        /// physical drives becomes \\.\PHYSICALDRIVE0.
        /// </summary>
        private string getDriveModel(string drive)
        {
            string fullTag = "";
            int first = 0;
            string diskID = "";
            string modelNumber = string.Empty;
            
            foreach (ManagementObject item in logicalDiskToPartitions)
            {
                fullTag = (string)item.GetPropertyValue("Dependent");
                if ((first = fullTag.IndexOf("DeviceID=\"", 0, fullTag.Length)) > -1)
                {
                    // Ten is the length of the DeviceID=" marker including its quote, so first now
                    // points at the drive letter.
                    first += 10;
                    if (fullTag.Substring(first, 2) == drive)
                    {
                        fullTag = (string)item.GetPropertyValue("Antecedent");
                        first = fullTag.IndexOf("Disk #", 0, fullTag.Length) + 6;
                        diskID = "\\\\.\\PHYSICALDRIVE" + fullTag.Substring(first, 1);
                        break;
                    }
                }
            }

            // With no matching link, or no physical drive of that name, the model stays empty.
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
                    // The volume's Size in bytes; Convert.ToUInt64 maps a null value to 0 instead
                    // of throwing.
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
                    // Same lookup for FreeSpace, with the same null-to-zero conversion.
                    value = Convert.ToUInt64(item.GetPropertyValue("FreeSpace"));
                    break;
                }
            }
            return value;
        }
    }
}

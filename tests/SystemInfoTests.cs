/*
 * Tests the SystemInfo classes by writing bracketed class sections of key=value lines to a temp
 * file and pointing WMI_DATA at it before constructing each class. Some tests set new data several
 * times and build a new object after each call. The asserts fix formatting (units, rounding,
 * fallback texts), which sections are filtered out, and how null or empty results look. The
 * software test instead builds a folder tree inside a temp working folder.
 */
using System;
using System.IO;
using System.Linq;
using SystemInfo;
using Xunit;

// The WMI stand-in reads the file named by a process-wide variable, and SoftwareInformation reads
// the working folder, so these tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SystemInfoTests
{
    /// <summary>
    /// One processor section shared by the CPU tests, which append keys to it or strip keys from it
    /// to vary it.
    /// </summary>
    private const string Processor = "[Win32_Processor]\nDeviceID=CPU0\nManufacturer=GenuineIntel\n"
        + "Name=Intel(R) Core(TM)2 Duo CPU     E8400  @ 3.00GHz\nDescription=x86 Family 6 Model 23\nMaxClockSpeed=3000\n"
        + "ExtClock=333\nAddressWidth=32\nDataWidth=64\nSocketDesignation=LGA 775\nProcessorId=BFEBFBFF0001067A\n";

    /// <summary>Writes the WMI stand-in's data file for the test and points it there.</summary>
    internal static void UseWmiData(string text)
    {
        // Each call writes a new GUID-named file, so calls share nothing; the files stay in the
        // temp folder.
        string path = Path.Combine(Path.GetTempPath(), "wmi-" + Guid.NewGuid() + ".txt");
        File.WriteAllText(path, text);
        Environment.SetEnvironmentVariable("WMI_DATA", path);
    }

    [Fact]
    public void CpuInformationReadsEveryProcessorProperty()
    {
        // The trailing section with only DeviceID counts as a second processor, giving CPUQuantity
        // "2", while every other property comes from the first section.
        UseWmiData(Processor + "L2CacheSize=6144\nL2CacheSpeed=3000\nUpgradeMethod=4\n[Win32_Processor]\nDeviceID=CPU1\n");
        CPUInformation cpu = new CPUInformation();
        Assert.Equal("GenuineIntel", cpu.CPUManufacturer);
        // The expected name drops the (R) and (TM) marks and collapses the run of spaces in the
        // Name value.
        Assert.Equal("Intel Core2 Duo CPU E8400 @ 3.00GHz", cpu.CPUName);
        Assert.Equal("x86 Family 6 Model 23", cpu.CPUDescription);
        Assert.Equal("2", cpu.CPUQuantity);
        Assert.Equal("~3000 MHz", cpu.CPUSpeed);
        Assert.Equal("333 MHz", cpu.BusSpeed);
        Assert.Equal("32 bits", cpu.BusWidthAddressing);
        Assert.Equal("64 bits", cpu.BusWidthData);
        Assert.Equal("6144 KB", cpu.L2CacheSize);
        Assert.Equal("~3000 MHz", cpu.L2CacheSpeed);
        Assert.Equal("LGA 775", cpu.CPUSocket);
        // UpgradeMethod 4 reads as "ZIF Socket".
        Assert.Equal("ZIF Socket", cpu.CPUUpgradeMethod);
        Assert.Equal("BFEBFBFF0001067A", cpu.OperatingSystemCPUID);
    }

    [Fact]
    public void CpuInformationNamesUpgradeMethodsAndMissingCacheSpeed()
    {
        // Codes 1, 2 and 12 map to names, and 13 is expected to give "Unknown", the same text as
        // code 2.
        foreach (var method in new[] { Tuple.Create(1, "Other"), Tuple.Create(2, "Unknown"), Tuple.Create(12, "Slot M"), Tuple.Create(13, "Unknown") })
        {
            // With ProcessorId removed and L2CacheSpeed absent, this checks the empty CPU ID and
            // the cache-speed fallback text with a zero cache size.
            UseWmiData(Processor.Replace("ProcessorId=BFEBFBFF0001067A\n", "") + "L2CacheSize=0\nUpgradeMethod=" + method.Item1 + "\n");
            CPUInformation cpu = new CPUInformation();
            Assert.Equal(method.Item2, cpu.CPUUpgradeMethod);
            Assert.Equal("", cpu.OperatingSystemCPUID);
            Assert.Equal("0 KB", cpu.L2CacheSize);
            Assert.Equal("[Unable to determine cache speed]", cpu.L2CacheSpeed);
        }
    }

    [Fact]
    public void MemoryInformationGivesMegabytesAndLoad()
    {
        UseWmiData("[Win32_ComputerSystem]\nTotalPhysicalMemory=4294967296\n[Win32_OperatingSystem]\nFreePhysicalMemory=1048576\n");
        MemoryInformation memory = new MemoryInformation();
        // 4294967296 bytes is exactly 4096 MiB, yet the expected total is 4097 MB;
        // FreePhysicalMemory 1048576 gives 1024 MB, so used is 4097 - 1024 = 3073 MB.
        Assert.Equal("4097 MB", memory.PhysicalMemoryInstalled);
        Assert.Equal("1024 MB", memory.PhysicalMemoryFree);
        Assert.Equal("3073 MB", memory.PhysicalMemoryUsed);
        // Load is 100 minus the free share: 100 - 1024 / 4097 * 100, about 75.006, formatted here
        // the same way under the current culture.
        Assert.Equal((100 - 1024.0 / 4097 * 100).ToString("#,#.###") + "%", memory.PhysicalMemoryLoad);
    }

    [Fact]
    public void SystemInformationInBothVersionsReadsMakerModelAndSerial()
    {
        UseWmiData("[Win32_ComputerSystem]\nManufacturer=Example Computers\n[Win32_ComputerSystemProduct]\nName=EC-2000\nIdentifyingNumber=CZC1234\n");
        SystemInformation system = new SystemInformation();
        // The same data must read identically through the SystemInformation class in the
        // MiteVio.SystemInformation namespace.
        MiteVio.SystemInformation.SystemInformation older = new MiteVio.SystemInformation.SystemInformation();
        Assert.Equal(new[] { "Example Computers", "EC-2000", "CZC1234" }, new[] { system.SystemManufacturer, system.SystemModel, system.SystemSerialNumber });
        Assert.Equal(new[] { "Example Computers", "EC-2000", "CZC1234" }, new[] { older.SystemManufacturer, older.SystemModel, older.SystemSerialNumber });
    }

    [Fact]
    public void HardDriveInformationListsLocalFixedDisksWithTheirModel()
    {
        // Only C: is a local fixed disk, so D: must be dropped. The partition link names Disk #1,
        // which matches PHYSICALDRIVE1, so C: takes the second drive's model, not the first
        // listed.
        UseWmiData("[Win32_LogicalDisk]\nName=C:\nDescription=Local Fixed Disk\nVolumeName=SYSTEM\nFileSystem=NTFS\nSize=250000\nFreeSpace=120000\n"
            + "[Win32_LogicalDisk]\nName=D:\nDescription=CD-ROM Disc\n"
            + "[Win32_DiskDrive]\nName=\\\\.\\PHYSICALDRIVE0\nModel=SSD One\n[Win32_DiskDrive]\nName=\\\\.\\PHYSICALDRIVE1\nModel=SSD Two\n"
            + "[Win32_LogicalDiskToPartition]\nAntecedent=\\\\PC\\root\\cimv2:Win32_DiskPartition.DeviceID=\"Disk #1, Partition #0\"\n"
            + "Dependent=\\\\PC\\root\\cimv2:Win32_LogicalDisk.DeviceID=\"C:\"\n");
        HardDriveInformation drives = new HardDriveInformation();
        DiskDrive c = (DiskDrive)drives.DiskDrives.Cast<DiskDrive>().Single();
        Assert.Equal("C:", c.DriveLetter);
        Assert.Equal("SYSTEM", c.DriveLabel);
        Assert.Equal("Local Fixed Disk", c.DriveDescription);
        Assert.Equal("NTFS", c.DriveFileSystem);
        Assert.Equal("SSD Two", c.DriveModel);
        // Size and FreeSpace come through as the raw numbers, unscaled.
        Assert.Equal(120000UL, c.DriveFreeSpace);
        Assert.Equal(250000UL, c.QuotaTotalSpace);
        // A DiskDrive built for a letter absent from the data leaves DriveLetter null.
        Assert.Null(new DiskDrive("Z:").DriveLetter);
    }

    [Fact]
    public void HardwareInformationNamesSoundVideoAndNetworkCards()
    {
        // Adapter 0 is listed first, but PrimaryNetworkCard is expected to be adapter 1, while
        // NetworkCards keeps both in data order.
        const string network = "[Win32_NetworkAdapter]\nDeviceID=0\nDescription=WAN Miniport\n[Win32_NetworkAdapter]\nDeviceID=1\nDescription=Gigabit NIC\n";
        UseWmiData(network + "[Win32_SoundDevice]\nDescription=HD Audio\n[Win32_VideoController]\nDescription=GeForce\nAdapterRAM=268435456\n");
        HardwareInformation hardware = new HardwareInformation();
        Assert.Equal("HD Audio", hardware.SoundCard);
        Assert.Equal(new[] { "HD Audio" }, hardware.SoundCards);
        Assert.Equal("GeForce", hardware.VideoCard);
        // AdapterRAM of 268435456 bytes divided by 1048576 gives 256 MB.
        Assert.Equal("256 MB", hardware.VideoCardMemory);
        Assert.Equal("Gigabit NIC", hardware.PrimaryNetworkCard);
        Assert.Equal(new[] { "WAN Miniport", "Gigabit NIC" }, hardware.NetworkCards);

        // An empty sound section and a video controller without AdapterRAM trigger both fallback
        // texts.
        UseWmiData(network + "[Win32_SoundDevice]\n[Win32_VideoController]\nDescription=Onboard\n");
        hardware = new HardwareInformation();
        Assert.Equal("No sound cards detected", hardware.SoundCard);
        Assert.Equal(new[] { "No sound cards detected" }, hardware.SoundCards);
        Assert.Equal("Unknown (May indicate integrated controller)", hardware.VideoCardMemory);
    }

    [Fact]
    public void SoftwareInformationReadsVersionsFromTheProgramFiles()
    {
        // The test assembly's own file is copied in as iexplore.exe and OUTLOOK.exe, so the
        // expected versions 3.2.0 and 3.2 come from that file.
        string ciphers = typeof(Ciphers.FormMain).Assembly.Location;
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string office = "C:\\Program Files\\Microsoft Office";
        string previous = Environment.CurrentDirectory;
        Directory.CreateDirectory(folder);
        // The working folder is restored and the temp tree deleted in finally, even when an assert
        // fails.
        Environment.CurrentDirectory = folder;
        try
        {
            File.Copy(ciphers, "C:\\Program Files\\Internet Explorer\\iexplore.exe");
            // OFFICE11 stays empty and OFFICE12 holds the executables; the expected Office version
            // is the one taken from OFFICE12.
            Directory.CreateDirectory(Path.Combine(office, "OFFICE11"));
            string latest = Path.Combine(office, "OFFICE12");
            Directory.CreateDirectory(latest);
            File.Copy(ciphers, latest + "\\OUTLOOK.exe");
            // This empty file has no version info but is still expected in the product list.
            File.WriteAllText(latest + "\\WINWORD.exe", "");
            SoftwareInformation software = new SoftwareInformation();
            // NETFrameworkVersion is expected to equal the running runtime's version.
            Assert.Equal(Environment.Version.ToString(), software.NETFrameworkVersion);
            Assert.Equal("3.2.0", software.IEVersion);
            Assert.Equal("3.2", software.MSOfficeVersion);
            Assert.Equal("Outlook, Word", software.MSOfficeProducts);
        }
        finally
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void SecurityCenterListsAntivirusAndFirewallProducts()
    {
        // The firewall section name mixes upper and lower case, so matching must ignore case. The
        // last section lacks the SecurityCenter namespace and must not count, which Single()
        // enforces.
        string products = "[root\\SecurityCenter\\AntivirusProduct]\ncompanyName=Example\ndisplayName=Example AV\n"
            + "instanceGuid={3A1D2C4B-5E6F-4A7B-8C9D-0E1F2A3B4C5D}\nonAccessScanningEnabled=True\nproductUpToDate=True\nproductHasNotifiedUser=False\nproductWantsWscNotifications=False\n"
            + "pathToSignedProductExe=av.exe\npathToEnableOnAccessUI=av.exe\nversionNumber=9.0.1\n"
            + "[ROOT\\SECURITYCENTER\\firewallproduct]\ncompanyName=Example\ndisplayName=Example FW\n"
            + "instanceGuid={7B6A5C4D-3E2F-4A1B-9C8D-7E6F5A4B3C2D}\nenabled=True\nproductHasNotifiedUser=False\nproductWantsWscNotifications=False\npathToSignedProductExe=fw.exe\npathToEnableUI=fw.exe\nversionNumber=2.1\n"
            + "[AntivirusProduct]\ndisplayName=Not in the SecurityCenter namespace\n";
        UseWmiData(products);
        WindowsSecurityCenterInformation center = new WindowsSecurityCenterInformation();
        var antivirus = center.AntiVirusProducts.Single();
        Assert.Equal("Example AV", antivirus.DisplayName);
        Assert.Equal(new Guid("3A1D2C4B-5E6F-4A7B-8C9D-0E1F2A3B4C5D"), antivirus.InstanceGuid);
        Assert.True(antivirus.OnAccessScanningEnabled);
        Assert.True(antivirus.ProductUpToDate);
        Assert.Equal(new Version(9, 0, 1), antivirus.ProductVersion);
        var firewall = center.FirewallProducts.Single();
        Assert.Equal("Example FW", firewall.DisplayName);
        Assert.True(firewall.Enabled);

        // An emptied instanceGuid gives Guid.Empty, while an unparsable "9.0 beta" or an empty
        // versionNumber gives a null ProductVersion.
        UseWmiData(products.Replace("{3A1D2C4B-5E6F-4A7B-8C9D-0E1F2A3B4C5D}", "").Replace("9.0.1", "9.0 beta").Replace("versionNumber=2.1", "versionNumber="));
        center = new WindowsSecurityCenterInformation();
        Assert.Equal(Guid.Empty, center.AntiVirusProducts.Single().InstanceGuid);
        Assert.Null(center.AntiVirusProducts.Single().ProductVersion);
        Assert.Null(center.FirewallProducts.Single().ProductVersion);

        UseWmiData("[Win32_OperatingSystem]\nCaption=No security center\n");
        center = new WindowsSecurityCenterInformation();
        // With no security center sections, both product lists are null, not empty.
        Assert.Null(center.AntiVirusProducts);
        Assert.Null(center.FirewallProducts);
    }
}

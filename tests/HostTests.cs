/*
 * Each test supplies WMI data through SystemInfoTests.UseWmiData and WIN32_ environment variables,
 * builds the system-information classes and compares their properties with values worked from that
 * input. The static constructor points Mono's registry and event log at the temporary folder, then
 * writes the registry value and event-log entry the operating-system test reads. Environment
 * variables are process-wide, so each test sets what it depends on, and values that must not
 * linger are reset to null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using SystemInfo;
using Xunit;

/// <summary>
/// The system information classes that also ask the Win32 stand-in, Mono's registry and its event
/// log, each kept in a temporary folder.
/// </summary>
public class HostTests
{
    private static readonly string Folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid());

    /// <summary>
    /// Runs once, before the first test; the Mono variables decide where the registry and event log
    /// keep their data, so they are set before either is touched.
    /// </summary>
    static HostTests()
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Folder, "eventlog"));
        // The operating-system classes are expected to read this value back as their build.
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            key.SetValue("BuildLab", "2600.xpsp_sp3_gdr.080814-1236");
        // CreateEventSource throws if the source already exists.
        if (!EventLog.SourceExists("EventLog"))
            EventLog.CreateEventSource("EventLog", "System");
        // Written now, so the last boot read from the event log falls within minutes of the test
        // and the uptime from it starts at zero days and hours.
        EventLog.WriteEntry("EventLog", "The event log service was started.", EventLogEntryType.Information, 6009);
    }

    /// <summary>
    /// Fills the WMI operating-system class and the WIN32_ variables that the version queries read.
    /// </summary>
    private static void UseWindowsXp()
    {
        SystemInfoTests.UseWmiData("[Win32_OperatingSystem]\nCSDVersion=Service Pack 3\nInstallDate=20090315093000.000000+060\n"
            + "RegisteredUser=Jane Doe\nOrganization=Example Ltd\nSerialNumber=76487-OEM-0011903-00102\nDescription=Front desk\n");
        Environment.SetEnvironmentVariable("WIN32_OS_VERSION", "5.1");
        Environment.SetEnvironmentVariable("WIN32_OS_BUILD", "2600");
        Environment.SetEnvironmentVariable("WIN32_CSD_VERSION", "Service Pack 3");
        Environment.SetEnvironmentVariable("WIN32_SERVICE_PACK", "3.0");
        Environment.SetEnvironmentVariable("WIN32_SUITE_MASK", "0x100");
        Environment.SetEnvironmentVariable("WIN32_PRODUCT_TYPE", "1");
    }

    [Fact]
    public void OsInformationInAllThreeVersions()
    {
        UseWindowsXp();
        var library = new SystemInfo.OSInformation();
        var global = new global::OSInformation();
        var older = new MiteVio.SystemInformation.OSInformation();

        // The suite mask 0x100 appears in hex without its prefix.
        Assert.Equal("Product Type=1, SuiteMask=100", library.ProductEdition);
        Assert.Equal("Service Pack 3", library.ServicePack);
        Assert.Equal("Service Pack 3", global.OSVersion.ServicePack);
        Assert.Equal("Service Pack 3", older.OSVersion.ServicePack);
        Assert.Equal("2600.xpsp_sp3_gdr.080814-1236", library.Build);
        Assert.Equal("2600.xpsp_sp3_gdr.080814-1236", global.OSVersion.Build);
        // The older class only has to contain the build string.
        Assert.Contains("2600.xpsp_sp3_gdr.080814-1236", older.OSVersion.Build);
        // dynamic lets one loop read the same member names from three unrelated types.
        foreach (dynamic os in new object[] { library, global, older })
        {
            Assert.Equal(new DateTime(2009, 3, 15), os.InstallDate);
            Assert.Equal("Jane Doe", os.RegisteredUser);
            Assert.Equal("Example Ltd", os.RegisteredOrganization);
            Assert.Equal("76487-OEM-0011903-00102", os.SerialNumber);
            Assert.InRange((DateTime.Now - (DateTime)os.LastBootFromEventLog).TotalMinutes, 0, 30);
            Assert.StartsWith("0 days, 0 hours", (string)os.UptimeFromEventLog);
            Assert.False(string.IsNullOrEmpty(os.Uptime));
        }

        // 31,536,000,000 ms is 365 days, one year; adding 3 days and 2 hours in ms gives the
        // expected prefix.
        Environment.SetEnvironmentVariable("WIN32_TICK_COUNT", (31536000000L + 3 * 86400000L + 2 * 3600000L).ToString());
        foreach (dynamic os in new object[] { new SystemInfo.OSInformation(), new global::OSInformation(), new MiteVio.SystemInformation.OSInformation() })
            Assert.StartsWith("1 year, 3 days, 2 hours", (string)os.Uptime);
        // Reset so no later construction sees this uptime.
        Environment.SetEnvironmentVariable("WIN32_TICK_COUNT", null);

        // Without a version, the first class reports an unknown edition and the second no service
        // pack.
        Environment.SetEnvironmentVariable("WIN32_OS_VERSION", null);
        Assert.Equal("Unknown Product Edition", new SystemInfo.OSInformation().ProductEdition);
        Assert.Equal("No service pack detected", new global::OSInformation().OSVersion.ServicePack);
    }

    [Fact]
    public void CpuInformationAsksForProcessorFeatures()
    {
        SystemInfoTests.UseWmiData("[Win32_Processor]\nManufacturer=GenuineIntel\nName=CPU\nDescription=x86\nDeviceID=CPU0\n"
            + "MaxClockSpeed=3000\nExtClock=333\nAddressWidth=32\nDataWidth=32\nL2CacheSize=512\nSocketDesignation=S\nUpgradeMethod=4\nProcessorId=1\n");
        // With only 8 and 12 listed, two feature checks are expected true and the PAE check false.
        Environment.SetEnvironmentVariable("WIN32_PROCESSOR_FEATURES", "8,12");
        CPUInformation cpu = new CPUInformation();
        Assert.True(cpu.IsRdtscInstructionAvailable());
        Assert.True(cpu.IsDataExecutionPreventionEnabled());
        Assert.False(cpu.IsPaeEnabled());
    }

    [Fact]
    public void NetworkInformationInBothVersions()
    {
        SystemInfoTests.UseWmiData("[Win32_OperatingSystem]\nDescription=Front desk\n[Win32_ComputerSystem]\nRoles[]=LM_Workstation\nRoles[]=LM_Server\n"
            + "[Win32_NetworkAdapter]\nDeviceID=0\nDescription=WAN Miniport\n[Win32_NetworkAdapter]\nDeviceID=1\nDescription=Gigabit NIC\n");
        // Join status 2 is expected to read as a workgroup and 3, below, as a domain, each named
        // by WIN32_JOIN_NAME.
        Environment.SetEnvironmentVariable("WIN32_JOIN_STATUS", "2");
        Environment.SetEnvironmentVariable("WIN32_JOIN_NAME", "OFFICE");
        var library = new NetJoinInformation();
        Assert.Equal(NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupWorkgroupName, library.Status);
        var older = new MiteVio.SystemInformation.NetJoinInformation();
        Assert.Equal(MiteVio.SystemInformation.NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupWorkgroupName, older.Status);
        Assert.Equal("OFFICE", older.Name);
        Assert.Equal(Environment.MachineName, older.Computer);
        Assert.Equal(Environment.MachineName, library.Computer);

        // The listener answers exactly one request, the page from which NetworkInformation's
        // constructor must take the WAN address; the wait confirms that request arrived within ten
        // seconds.
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add("http://127.0.0.1:47613/");
            listener.Start();
            Task serve = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                byte[] page = Encoding.ASCII.GetBytes("<html><body>Current IP Address: 203.0.113.7</body></html>");
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();
            });
            NetworkInformation network = new NetworkInformation();
            Assert.True(serve.Wait(10000));
            // Taken from the text following "Current IP Address: " in the page.
            Assert.Equal("203.0.113.7", network.IPAddressWAN);
            Assert.Equal("Workgroup", network.NetworkType);
            Assert.Equal("OFFICE", network.NetworkName);
            Assert.Equal("Front desk", network.ComputerDescription);
            Assert.Equal("LM_Workstation; LM_Server", network.NetworkRoles);
            // The second adapter, not the one described as WAN Miniport, is the expected primary
            // card.
            Assert.Equal("Gigabit NIC", network.PrimaryNetworkCard);
        }

        Environment.SetEnvironmentVariable("WIN32_JOIN_STATUS", "3");
        Environment.SetEnvironmentVariable("WIN32_JOIN_NAME", "CORP");
        // The listener is closed by now, so the address lookup fails and the fallback text is
        // expected.
        NetworkInformation domain = new NetworkInformation();
        Assert.Equal("Domain", domain.NetworkType);
        Assert.Equal("CORP", domain.NetworkName);
        Assert.Equal("Unable to determine", domain.IPAddressWAN);
    }

    [Fact]
    public void DiskSpaceInfoMeasuresTheFolderOfTheDrive()
    {
        SystemInfoTests.UseWmiData("[Win32_LogicalDisk]\n[Win32_DiskDrive]\n[Win32_LogicalDiskToPartition]\n");
        // Drive C maps to the temporary folder, whose file system supplies the byte counts.
        Environment.SetEnvironmentVariable("WIN32_DRIVE_C", Folder);
        HardDriveInformation drives = new HardDriveInformation();
        drives.GetDiskSpaceInfo("C:");
        Assert.True(drives.DiskSpaceInfoValid);
        // Free bytes must lie between those available to the caller and the total.
        Assert.InRange(drives.TotalNumberOfFreeBytes, drives.FreeBytesAvailableToCaller, drives.TotalNumberOfBytes);
        Assert.True(drives.TotalNumberOfBytes > 0);

        // Lowercase c: and a bare letter without a colon must both be rejected.
        drives.GetDiskSpaceInfo("c:");
        Assert.False(drives.DiskSpaceInfoValid);
        drives.GetDiskSpaceInfo("Q");
        Assert.False(drives.DiskSpaceInfoValid);
    }
}

// Prints what the system information libraries report: each public information class of SystemInfo,
// the global OSInformation and the MiteVio versions; given a connection string as its argument, SQL
// Server information too.
using System;
using System.Collections;
using System.Reflection;

static class Program
{
    static void Main(string[] args)
    {
        // Each call builds one object inside Show, so an exception from a constructor or property
        // getter is printed under that heading and the later sections still run.
        Show("SystemInfo.OSInformation", () => new SystemInfo.OSInformation());
        Show("SystemInfo.CPUInformation", () => new SystemInfo.CPUInformation());
        Show("SystemInfo.MemoryInformation", () => new SystemInfo.MemoryInformation());
        Show("SystemInfo.SystemInformation", () => new SystemInfo.SystemInformation());
        Show("SystemInfo.NetJoinInformation", () => new SystemInfo.NetJoinInformation());
        Show("SystemInfo.NetworkInformation", () => new SystemInfo.NetworkInformation());
        // GetDiskSpaceInfo runs before printing because the free-space properties stay at their
        // defaults until then; "C:" passes its upper-case letter test and is queried as the root
        // "C:\".
        Show("SystemInfo.HardDriveInformation (C:)", () =>
        {
            SystemInfo.HardDriveInformation drives = new SystemInfo.HardDriveInformation();
            drives.GetDiskSpaceInfo("C:");
            return drives;
        });
        Show("SystemInfo.HardwareInformation", () => new SystemInfo.HardwareInformation());
        Show("SystemInfo.SoftwareInformation", () => new SystemInfo.SoftwareInformation());
        Show("SystemInfo.WindowsSecurityCenterInformation", () => new SystemInfo.WindowsSecurityCenterInformation());
        Show("OSInformation", () => new OSInformation());
        Show("MiteVio.SystemInformation.OSInformation", () => new MiteVio.SystemInformation.OSInformation());
        Show("MiteVio.SystemInformation.SystemInformation", () => new MiteVio.SystemInformation.SystemInformation());
        Show("MiteVio.SystemInformation.NetJoinInformation", () => new MiteVio.SystemInformation.NetJoinInformation());
        // Without an argument the SQL Server section is skipped; args[0] goes to that constructor
        // unchanged.
        if (args.Length > 0)
            Show("SystemInfo.SqlServerInformation", () => new SystemInfo.SqlServerInformation(args[0]));
    }

    static void Show(string title, Func<object> create)
    {
        Console.WriteLine("== " + title);
        try
        {
            // create runs inside the try, and so does printing, so a failing getter stops output
            // midway, leaving the lines already written above the exception message.
            Print(create(), "");
        }
        catch (Exception ex)
        {
            Console.WriteLine("(" + ex.GetType().Name + ": " + ex.Message + ")");
        }
    }

    /// <summary>
    /// Prints each public property; lists item by item, and the library's own objects property by property.
    /// </summary>
    static void Print(object info, string indent)
    {
        foreach (PropertyInfo property in info.GetType().GetProperties())
        {
            object value = property.GetValue(info, null);
            // Strings implement IEnumerable of char, so they are excluded here and printed whole
            // rather than character by character.
            IEnumerable items = value is string ? null : value as IEnumerable;
            // A non-collection value whose type comes from the same assembly as its owner, and is
            // not an enum, is wrapped as a one-item list so its own properties print indented;
            // enums and framework types such as ulong fall through to a plain line.
            if (items == null && value != null && value.GetType().Assembly == info.GetType().Assembly && !value.GetType().IsEnum)
                items = new object[] { value };
            if (items == null)
            {
                // A null value prints as the name and colon alone, because concatenating null adds
                // nothing.
                Console.WriteLine(indent + property.Name + ": " + value);
                continue;
            }
            Console.WriteLine(indent + property.Name + ":");
            // Collections such as an ArrayList of DiskDrive objects or a string array of card
            // names are walked here; a null non-string element makes the recursive call throw,
            // which Show then reports.
            foreach (object item in items)
            {
                if (item is string)
                    Console.WriteLine(indent + "  " + item);
                else
                    Print(item, indent + "  ");
            }
        }
    }
}

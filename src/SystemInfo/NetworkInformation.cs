/*
 * Builds a snapshot of the machine's network identity when constructed: join status and name,
 * computer description, DNS host name, LAN and WAN addresses, WMI-reported roles, an adapter name
 * and SQL Server instances found through ODBC. The constructor calls each get method once and
 * stores its string or list in a field. The public properties then return those cached values,
 * except the NetBIOS name and user names, which are read from Environment on each access. Most
 * lookups turn their own failures into placeholder text such as "Unknown" or "Unable to determine"
 * rather than throwing.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Management;
using System.Runtime.InteropServices;
using System.Collections;
namespace SystemInfo
{
    public class NetworkInformation
    {
        #region Private Variables
        // ODBC values
        const short SQL_HANDLE_ENV = 1;
        const short SQL_HANDLE_DBC = 2;
        const int SQL_ATTR_ODBC_VERSION = 200;
        const int SQL_OV_ODBC3 = 3;
        const short SQL_SUCCESS = 0;
        /// <summary>
        /// SQLBrowseConnect returns this code when more attributes are needed. Here it is the
        /// expected outcome, because it comes with the list of server choices in the output buffer.
        /// </summary>
        const short SQL_NEED_DATA = 99;
        /// <summary>
        /// Initial output buffer capacity in characters; GetSQLServersODBC grows it when the driver
        /// reports a longer result.
        /// </summary>
        const Int16 DEFAULT_RESULT_SIZE = 1024;
        /// <summary>
        /// Browse input naming the SQL Server ODBC driver, whose browse response lists the servers
        /// it can offer.
        /// </summary>
        const string SQL_DRIVER_STR = "DRIVER=SQL SERVER";
        
        // computer network information.
        private string computerDescription;
        private string hostname;
        private string networkName;
        private string networkType;
        private string lanIPAddress;
        private string wanIPAddress;
        private string networkRoles;
        private string nicPrimary;
        /// <summary>
        /// Server names from ODBC, or a single message entry when none are found, so it is never
        /// empty after construction.
        /// </summary>
        private ArrayList sqlServers;
        private NetJoinInformation netJoinInfo;
        #endregion
        #region ODBC Routines
        [DllImport("odbc32.dll")]
        private static extern short SQLAllocHandle(short hType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll")]
        private static extern short SQLSetEnvAttr(IntPtr henv, int attribute, IntPtr valuePtr, int strLength);

        [DllImport("odbc32.dll")]
        private static extern short SQLFreeHandle(short hType, IntPtr handle);

        /// <summary>
        /// ANSI marshaling matches the StringBuilder buffers, and the lengths are passed in
        /// characters as Int16.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLBrowseConnect(IntPtr hconn, StringBuilder inString, short inStringLength, StringBuilder outString, short outStringLength, out short outLengthNeeded);
        #endregion

        #region Public Properties
        public string ComputerDescription { get { return computerDescription; } }
        public string DNSHostname { get { return hostname; } }
        public string IPAddressLAN { get { return lanIPAddress; } }
        public string IPAddressWAN { get { return wanIPAddress; } }
        public string NetBIOSComputerName { get { return Environment.MachineName; } }
        public string NetworkRoles { get { return networkRoles; } }
        public string PrimaryNetworkCard { get { return nicPrimary; } }
        public ArrayList SQLServers { get { return sqlServers; } }
        public NetJoinInformation.NETSETUP_JOIN_STATUS NetworkGroupType { get { return this.netJoinInfo.Status; } }
        public string NetworkName { get { return networkName; } }
        public string NetworkType { get { return networkType; } }
        public string Username { get { return Environment.UserName; } }
        public string FullUsername { get { return Environment.UserDomainName + "\\" + Environment.UserName; } }
        #endregion

        /// <summary>
        /// Constructor - builds an entire picture of the computer network, including hostname DNS name, current network, IP addresses, NICs, etc.
        /// </summary>
        public NetworkInformation()
        {
            this.netJoinInfo = new NetJoinInformation();
            // Maps the join status to a label. Any status other than the three matched sets both
            // type and name to "Unknown".
            if (this.netJoinInfo.Status == NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupDomainName)
            {
                networkType = "Domain";
                networkName = this.netJoinInfo.Name;
            }
            else if (this.netJoinInfo.Status == NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupWorkgroupName)
            {
                networkType = "Workgroup";
                networkName = this.netJoinInfo.Name;
            }
            else if (this.netJoinInfo.Status == NetJoinInformation.NETSETUP_JOIN_STATUS.NetSetupUnjoined)
            {
                networkType = "Unjoined Domain";
                networkName = this.netJoinInfo.Name;
            }
            else
            {
                networkType = "Unknown";
                networkName = "Unknown";
            }
            // Each lookup runs once here, in order. The WAN lookup fetches a web page and the SQL
            // lookup browses through ODBC, so construction waits on network I/O.
            computerDescription = getComputerDescription();
            hostname = getDNSHostname();
            lanIPAddress = getLANAddress();
            wanIPAddress = getWANAddress();
            networkRoles = getNetworkRoles();
            nicPrimary = getPrimaryNetworkCard();
            sqlServers = this.GetSQLServersODBC();
        }

        #region "Get functions"

        /// <summary>
        /// DNS Name of the host computer. 
        /// Note: Will not report the DNS Name of the computer unless it is set in the AD DNS server, or the DNS server uses WINS name resolution. 
        /// Requires NETBIOS > TCP/IP for name resolution.
        /// </summary>
        private string getDNSHostname()
        {
            IPHostEntry ipEntry;
            try
            {
                // Any resolution failure returns the fixed text "Unable to resolve" instead of
                // throwing.
                ipEntry = Dns.GetHostEntry(Environment.MachineName);
            }
            catch (Exception) { return "Unable to resolve"; }
            return ipEntry.HostName;
        }

        private string getPrimaryNetworkCard()
        {
            string card = string.Empty;

            ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();

            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                // Chooses the adapter whose DeviceID is "1". If several matched, the last one
                // enumerated would win, and with none the result is an empty string.
                if ((string)managementObject.GetPropertyValue("DeviceID") == "1")
                {
                    card = (string)managementObject.GetPropertyValue("Description");
                }
            }
            managementClass.Dispose(); managementObjectCollection.Dispose();

            return card;
        }

        private string getComputerDescription()
        {
            string description = string.Empty;
            // Targets root\cimv2 on the local machine by its own name, e.g. \\PC1\root\cimv2 for a
            // machine named PC1.
            string machineName = "\\\\" + Environment.MachineName;
            ManagementScope scope = new ManagementScope(machineName + "\\root\\cimv2");
            SelectQuery selectQuery = new SelectQuery("SELECT Description FROM Win32_OperatingSystem");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(scope, selectQuery);

            foreach (ManagementObject managementObject in objectSearcher.Get())
            {
                
                foreach (PropertyData property in managementObject.Properties)
                {
                    // Keeps only non-empty descriptions, so the last non-empty value seen wins and
                    // the result stays empty when all are blank.
                    if (property.Value.ToString() != "")
                    {
                        
                        description = property.Value.ToString();
                        
                    }
                }
            }

            objectSearcher.Dispose();

            return description;
        }

        private string getLANAddress()
        {
            string ipAddress = "";
            // holds IPv4 address
            string ipV4 = "";
            // holds ipV6 address
            string ipV6 = "";
            try
            {
                IPHostEntry ipEntry;
                // Resolves the machine name, then resolves the returned host name again, and lists
                // every address of that second entry.
                ipEntry = Dns.GetHostEntry(Environment.MachineName);
                ipEntry = Dns.GetHostEntry(ipEntry.HostName);
                foreach (IPAddress addr in ipEntry.AddressList)
                {
                    // Every non-IPv4 family lands in the IPv6 list, and each list carries its
                    // label only on its first address.
                    if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        if (ipV4 == "")
                            ipV4 = "IPv4: " + addr.ToString();
                        else
                            ipV4 += "; " + addr.ToString();
                    }
                    else
                    {
                        if (ipV6 == "")
                            ipV6 = "IPv6: " + addr.ToString();
                        else
                            ipV6 += "; " + addr.ToString();
                    }
                }
                if (ipV4 == "" && ipV6 == "")
                    ipAddress = "None detected";
                else if (ipV4 == "")
                    ipAddress = ipV6;
                else if (ipV6 == "")
                    ipAddress = ipV4.Substring(6, (ipV4.Length - 6));
                else
                    ipAddress = ipV4 + "; " + ipV6;
            }
            catch (Exception) { return "Unknown"; }
            return ipAddress;
        }

        private string getWANAddress()
        {
            string wanAddress;
            string ips = "";
            int first;
            int last;
            WebClient client = null;
            StreamReader reader = null;

            try
            {
                client = new WebClient();
                // The page is read from the setting WanAddressPage where one is given.
                reader = new StreamReader(client.OpenRead(System.Configuration.ConfigurationManager.AppSettings["WanAddressPage"] ?? "http://checkip.dyndns.org/"));
                wanAddress = reader.ReadToEnd();
                // The marker is 20 characters long, so a missing marker (IndexOf -1) gives 19 and
                // fails the check below. Matching runs on the lowered text.
                first = wanAddress.ToLower().IndexOf("current ip address: ") + 20;
                if (first < 20)
                    ips = "Unable to determine";
                else
                {
                    last = wanAddress.ToLower().IndexOf("</body>");
                    if ((first >= 0) && (last >= 0))
                        ips = wanAddress.Substring(first, last - first);
                    else
                        ips = "Unable to determine";
                }
            }
            catch { ips = "Unable to determine"; }
            finally
            {
                // Runs on success and failure, so the stream and client are released either way.
                if (reader != null)
                    reader.Close();
                if (client != null)
                    client.Dispose();
            }

            return ips;
        }

        private string getNetworkRoles()
        {
            string[] roles = new string[16];
            string roleString = string.Empty;
            SelectQuery selectQuery = new SelectQuery("SELECT Roles FROM Win32_ComputerSystem");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(selectQuery);
            try
            {
                // Takes the Roles array from the last instance with a non-empty value, replacing
                // the 16-slot placeholder array.
                foreach (ManagementObject managementObject in objectSearcher.Get())
                {
                    foreach (PropertyData property in managementObject.Properties)
                    {
                        if (property.Value.ToString() != "")
                        {
                            roles = (string[])property.Value;
                        }
                    }
                }

                // Joins roles with "; ", so {"LM_Workstation", "LM_Server"} gives "LM_Workstation;
                // LM_Server".
                foreach (string role in roles)
                {
                    if (string.IsNullOrEmpty(roleString))
                        roleString = role;
                    else
                        roleString += "; " + role;
                }
            }
            catch (Exception) { roleString = "Unknown"; }
            finally
            {
                // Disposes the searcher whether the query or the cast failed.
                objectSearcher.Dispose();
            }

            return roleString;
        }

        /// <summary>
        /// Get SQL Server names from ODBC DSN
        /// </summary>
        private ArrayList GetSQLServersODBC()
        {
            ArrayList serverList = new ArrayList();
            string[] servers = null;
            string outServerString = string.Empty;
            IntPtr hEnvironment = IntPtr.Zero;
            IntPtr hConnection = IntPtr.Zero;
            // The input holds the driver string, and the output starts with DEFAULT_RESULT_SIZE
            // capacity for the browse result.
            StringBuilder inString = new StringBuilder(SQL_DRIVER_STR), outString = new System.Text.StringBuilder(DEFAULT_RESULT_SIZE);
            Int16 inStringLength = (Int16)inString.Length, outStringLength = 0;
            // The && chain stops at the first call that does not return the expected code and
            // skips the later ones. Only a browse result of SQL_NEED_DATA leads to parsing;
            // otherwise outServerString stays empty.
            try
            {
                // Initialize ODBC environment and request connection
                if (SQL_SUCCESS == SQLAllocHandle(SQL_HANDLE_ENV, hEnvironment, out hEnvironment) &&
                    SQL_SUCCESS == SQLSetEnvAttr(hEnvironment, SQL_ATTR_ODBC_VERSION, (IntPtr)SQL_OV_ODBC3, 0) &&
                    SQL_SUCCESS == SQLAllocHandle(SQL_HANDLE_DBC, hEnvironment, out hConnection) &&
                    SQL_NEED_DATA == SQLBrowseConnect(hConnection, inString, inStringLength, outString, DEFAULT_RESULT_SIZE, out outStringLength))
                {
                    // Response buffer was too small, reallocate and try again.
                    // This example is very unlikely to need to reallocate.
                    if (DEFAULT_RESULT_SIZE < outStringLength)
                    {
                        // outStringLength now holds the length the driver needs, so the buffer is
                        // grown to it and the browse is repeated. A second result other than
                        // SQL_NEED_DATA throws, and the catch below turns that into an empty
                        // result.
                        outString.Capacity = outStringLength;
                        if (SQL_NEED_DATA != SQLBrowseConnect(hConnection, inString, inStringLength, outString, outStringLength, out outStringLength))
                        {
                            throw (new ApplicationException("Unabled to aquire SQL Servers from ODBC driver."));
                        }
                    }
                    // the response has the servers inside {} seperated by a , 
                    //format = ODBC:{Server1,Server2,...,ServerN}`
                    outServerString = outString.ToString();
                    // Takes the text between the first { and the first }. In "Server={A,B}", start
                    // is 8 and end is 11 - 8 = 3, giving "A,B". A missing brace fails the positive
                    // check.
                    int start = outServerString.IndexOf("{") + 1;
                    int end = outServerString.IndexOf("}") - start;
                    if (start > 0 && end > 0)
                        outServerString = outServerString.Substring(start, end);
                    else
                        outServerString = string.Empty;
                }
                
            }
            catch (Exception) { outServerString = string.Empty; }
            finally
            {
                // Frees the connection handle before the environment it was allocated from. A zero
                // handle means that allocation never happened.
                if (hConnection != IntPtr.Zero)
                    SQLFreeHandle(SQL_HANDLE_DBC, hConnection);
                if (hEnvironment != IntPtr.Zero)
                    SQLFreeHandle(SQL_HANDLE_ENV, hEnvironment);
            }

            // We got servers back, parse the servers
            if (outServerString.Length > 0)
                    servers = outServerString.Split(",".ToCharArray());


            // return the servers
            if (servers != null && servers.Length > 0)
            {
                foreach (string s in servers)
                {
                    // The ODBC "(local)" entry, in any letter case, is replaced by this machine's
                    // NetBIOS name.
                    if (s.ToLower() == "(local)")
                        serverList.Add(Environment.MachineName);
                    else
                        serverList.Add(s);
                }
            }
            else
            {
                // With no servers the list holds this one message, so callers always get at least
                // one entry.
                serverList.Add("No SQL servers detected.");
            }
            return serverList;
        }

        #endregion
    }
}

/*
 * Reads software versions from fixed Windows install paths under C:\Program Files, and reads
 * settings from C:\CallaNex.ini. The constructor runs four probes in order: runtime version,
 * Internet Explorer file version, Office version taken from Outlook, and the list of installed
 * Office applications. It stores each result in a read-only field. The Office and CallaNex probes
 * share one scheme: list the folders that match a wildcard, strip the fixed prefix to get a
 * number, keep the highest, and then read file versions or check for files in that folder. The INI
 * readers scan the whole file for one key. Handled failures come back as "Unknown", and absent
 * installs as "Not found", rather than as exceptions.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SystemInfo
{
	/// <summary>
	/// Gets information about the Microsoft Office version,  Microsoft Internet Explorer
	/// version,  and the version of the Microsoft .NET Framework on the current system.
	/// </summary>
	public class SoftwareInformation
	{
		/// <summary>
		/// Only the constructor assigns these four fields, so the properties report the machine as
		/// it was when the object was built.
		/// </summary>
		private string netFrameworkVersion;
		private string ieVersion;
		private string msOfficeProducts;
		private string msOfficeVersion;

		public string NETFrameworkVersion
		{
			get
			{
				return netFrameworkVersion;
			}
		}

		public string IEVersion
		{
			get
			{
				return ieVersion;
			}
		}

		public string MSOfficeVersion
		{
			get
			{
				return msOfficeVersion;
			}
		}
		public string MSOfficeProducts
		{
			get
			{
				return msOfficeProducts;
			}
		}

		public SoftwareInformation()
		{
			netFrameworkVersion = getNetFrameworkVersion();
			ieVersion = getIEVersion();
			msOfficeVersion = getOfficeVersion();
			msOfficeProducts = getOfficeProducts();
		}

		private string getNetFrameworkVersion()
		{
			// Environment.Version is the common language runtime version of the running process,
			// such as 4.0.30319.42000, not a list of installed frameworks.
			return (System.Environment.Version.ToString());
	
		}	

		private string getIEVersion()
		{
			string ieVersion = string.Empty;
			int fileMajor = 0;
			int fileMinor = 0;
			int fileBuild = 0;
			FileVersionInfo fileInfo;

			try
			{
				// The path is fixed, so if Internet Explorer is installed elsewhere or absent, the
				// lookup throws and the method returns "Unknown".
				fileInfo = FileVersionInfo.GetVersionInfo("C:\\Program Files\\Internet Explorer\\iexplore.exe");
				fileMajor = fileInfo.FileMajorPart;
				fileMinor = fileInfo.FileMinorPart;
				fileBuild = fileInfo.FileBuildPart;
				

				// Only three parts are kept and the revision is dropped, giving for example
				// "11.0.9600".
				ieVersion = fileMajor + "." + fileMinor + "." + fileBuild;
			}
			catch(FileNotFoundException)
			{
				return "Unknown";	
			}
			catch(System.Exception ) 
			{	
				return "Unknown";
			}

			return ieVersion;
	
		}	

		private string getOfficeVersion()
		{
			string msOfficeVersion = string.Empty;
			int fileMajor = 0;
			int fileMinor = 0;
			int folderNumber = 0;
			string buildStr = "";
			string physicalDir = "C:\\Program Files\\Microsoft Office";
			string pattern = "OFFICE*";
			// The wildcard's asterisk counts as one character in place of the backslash: 33 + 7 =
			// 40. For "C:\Program Files\Microsoft Office\OFFICE12" (42 characters), Substring(40)
			// leaves "12".
			int numChar2Remove = physicalDir.Length + pattern.Length;
			string[] directories;
			FileVersionInfo fileInfo;
	
			try 
			{
				directories = Directory.GetDirectories(physicalDir, pattern);
				if (directories.Length > 0) 
				{
					// The first folder sets the starting number. A bare "...\OFFICE" folder gives
					// an empty suffix, which counts as 0.
					buildStr = directories[0].Substring(numChar2Remove , directories[0].Length - numChar2Remove);
					if (buildStr == "")
					{
						folderNumber = 0;
					} 
					else 
					{
						// A suffix that is not digits throws FormatException, which is caught
						// below and gives "Unknown".
						folderNumber = Convert.ToInt16(buildStr);
					}
		
					string outlookPath = directories[0];
					foreach (string dir in directories) 
					{
						buildStr = dir.Substring(numChar2Remove , dir.Length - numChar2Remove);
						// The empty check short-circuits before conversion. Only a strictly
						// greater number replaces the choice, so among equal numbers the first
						// listed wins. With OFFICE11 and OFFICE12, OFFICE12 is chosen.
						if ( buildStr != "" &&  Convert.ToInt16(buildStr) > folderNumber ) 
						{
							folderNumber = Convert.ToInt16(buildStr);
							outlookPath = dir;
						}
					}
					
					// If the chosen folder has no OUTLOOK.exe, this throws FileNotFoundException
					// and the method returns "Unknown", even when other Office programs are there.
					fileInfo = FileVersionInfo.GetVersionInfo(outlookPath + "\\OUTLOOK.exe");
					fileMajor = fileInfo.FileMajorPart;
					fileMinor = fileInfo.FileMinorPart;
					
					
					// Major and minor only, for example "12.0".
					msOfficeVersion = fileMajor + "." + fileMinor;

				} else	
				{
					// "Not found" means the Microsoft Office folder exists but has no OFFICE*
					// subfolder. A missing base folder makes GetDirectories throw
					// DirectoryNotFoundException, which gives "Unknown".
					msOfficeVersion = "Not found" ;
				}
			}
			catch(FileNotFoundException)
			{
				return "Unknown";	
			}
			catch(System.Exception ) 
			{
				return "Unknown";	
			}

			return msOfficeVersion;
	
		}	

		/// <summary>
		/// Enumerates Microsoft Office applications
		/// </summary>
		/// <returns></returns>
		private string getOfficeProducts()
		{	
			// Each application has a fixed slot, from Access at 0 to Word at 9, so the output
			// keeps this order. Slots for absent programs stay null.
			string[] officeProducts = new string[10];
			string officeProductList = string.Empty;
			int folderNumber = 0;

			string buildStr = "";
			string physicalDir = "C:\\Program Files\\Microsoft Office";
			string pattern = "OFFICE*";
			int numChar2Remove = physicalDir.Length + pattern.Length;
			string[] directories;
	
			try 
			{
				directories = Directory.GetDirectories(physicalDir, pattern);
				if (directories.Length > 0) 
				{
					buildStr = directories[0].Substring(numChar2Remove , directories[0].Length - numChar2Remove);
					if (buildStr == "")
					{
						folderNumber = 0;
					}
					else
					{
						folderNumber = Convert.ToInt16(buildStr);
					}
		
					// Folder selection is the same as in getOfficeVersion, including the
					// FormatException path for non-numeric suffixes.
					string officePath = directories[0];
					foreach (string dir in directories) 
					{
						buildStr = dir.Substring(numChar2Remove , dir.Length - numChar2Remove);
						if ( buildStr != "" &&  Convert.ToInt16(buildStr) > folderNumber ) 
						{
							folderNumber = Convert.ToInt16(buildStr);
							officePath = dir;
						}
					}
					
					// Check all Microsoft Office Applications first then pass in that
					// information to here
					if ( File.Exists(officePath + "\\MSACCESS.exe") )
					{
						officeProducts[0] = "Access";
					}
					if ( File.Exists(officePath + "\\EXCEL.exe") )
					{
						officeProducts[1] = "Excel";
					}
					if ( File.Exists(officePath + "\\FRONTPG.exe") )
					{
						officeProducts[2] = "FrontPage";
					}
					if ( File.Exists(officePath + "\\INFOPATH.exe") )
					{
						officeProducts[3] = "InfoPath";
					}
					if ( File.Exists(officePath + "\\ONENOTE.exe"))
					{
						officeProducts[4] = "OneNote";
					}
					if ( File.Exists(officePath + "\\OUTLOOK.exe"))
					{
						officeProducts[5] = "Outlook";
					}
					if ( File.Exists(officePath + "\\POWERPNT.exe"))
					{
						officeProducts[6] = "PowerPoint";
					}
					if ( File.Exists(officePath + "\\WINPROJ.exe"))
					{
						officeProducts[7] = "Project";
					}
					if ( File.Exists(officePath + "\\MSPUB.exe"))
					{
						officeProducts[8] = "Publisher";
					}
					if ( File.Exists(officePath + "\\WINWORD.exe"))
					{
						officeProducts[9] = "Word";
					}
					// Null slots are skipped and the rest are joined with ", ". If only EXCEL.exe
					// and WINWORD.exe exist, the result is "Excel, Word".
					foreach (string products in officeProducts)
					{
						if( products != "" && products != null)
						{
							// The first name goes in without a leading separator.
							if (officeProductList != "")
							{
								officeProductList = officeProductList + ", " + products;
							}
							else 
							{
								officeProductList = products;
							}
						}
					}
					// An OFFICE* folder with none of the ten programs in it yields "Unknown", not
					// an empty string.
					if ( string.IsNullOrEmpty(officeProductList ) ) 
						officeProductList = "Unknown";
				} else	
				{
					officeProductList = "Not found" ;
				}
			}
			catch(FileNotFoundException)
			{
				return "Unknown";	
			}
			catch(System.Exception ) 
			{
				return "Unknown";	
			}
			return officeProductList;
	
		}	

		/// <summary>
		/// The prefix length is 16 + 10 = 26. "C:\Program Files\CallaNex 5.2" leaves "5.2". The
		/// trailing space of the pattern stands in for the backslash.
		/// </summary>
		private string getCallaNexPOSVersion()
		{
			string FileVersion = string.Empty;
			int fileMajor = 0;
			int fileMinor = 0;
			int fileBuild = 0;
			double version= 0.0;
			string buildStr = "";
			string physicalDir = "C:\\Program Files";
			string pattern = "CallaNex *";
			int numChar2Remove = physicalDir.Length + pattern.Length;
			string[] directories;
			FileVersionInfo fileInfo;
	
			try 
			{
				directories = Directory.GetDirectories(physicalDir, pattern);
				if (directories.Length > 0) 
				{
					buildStr = directories[0].Substring(numChar2Remove , directories[0].Length - numChar2Remove);
					// Unlike the Office probes, there is no empty-suffix check here, so a suffix
					// that does not parse throws FormatException and the method returns "Unknown".
					version = Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture);

					string CallaNexPath = directories[0];
					foreach (string dir in directories) 
					{
						buildStr = dir.Substring(numChar2Remove , dir.Length - numChar2Remove);
						// Suffixes are compared as decimals with '.' as the separator on every
						// machine locale. "5.10" reads as 5.1 and ranks below "5.2", and a suffix
						// like "5.2.1" fails to parse, giving "Unknown".
						if ( Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture) > version ) 
						{
							version = Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture);
							CallaNexPath = dir;
						}
					}
					
					fileInfo = FileVersionInfo.GetVersionInfo(CallaNexPath + "\\CallaNex.exe");
					fileMajor = fileInfo.FileMajorPart;
					fileMinor = fileInfo.FileMinorPart;
					fileBuild = fileInfo.FileBuildPart;
					
					
					// Three parts, for example "5.2.120".
					FileVersion = fileMajor + "." + fileMinor + "." + fileBuild;

				} else	
				{
					FileVersion = "Not found" ;
				}
			}
			catch(FileNotFoundException)
			{
				return "Unknown";	
			}
			catch(System.Exception ) 
			{
				return "Unknown";	
			}

			return FileVersion;
	
		}	

		/// <summary>
		/// Same folder selection as getCallaNexPOSVersion, but reads ComCMan.exe.
		/// </summary>
		private string getCallaNexManagerVersion()
		{
			string FileVersion = string.Empty;
			int fileMajor = 0;
			int fileMinor = 0;
			int fileBuild = 0;
			double version= 0.0;
			string buildStr = "";
			string physicalDir = "C:\\Program Files";
			string pattern = "CallaNex *";
			int numChar2Remove = physicalDir.Length + pattern.Length;
			string[] directories;
			FileVersionInfo fileInfo;
	
			try 
			{
				directories = Directory.GetDirectories(physicalDir, pattern);
				if (directories.Length > 0) 
				{
					buildStr = directories[0].Substring(numChar2Remove , directories[0].Length - numChar2Remove);
					// Same parse and highest-folder selection as the POS probe, with the same
					// FormatException path.
					version = Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture);

					string CallaNexPath = directories[0];
					foreach (string dir in directories) 
					{
						buildStr = dir.Substring(numChar2Remove , dir.Length - numChar2Remove);
						if ( Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture) > version ) 
						{
							version = Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture);
							CallaNexPath = dir;
						}
					}
					
					// A missing ComCMan.exe in the chosen folder gives "Unknown".
					fileInfo = FileVersionInfo.GetVersionInfo(CallaNexPath + "\\ComCMan.exe");
					fileMajor = fileInfo.FileMajorPart;
					fileMinor = fileInfo.FileMinorPart;
					fileBuild = fileInfo.FileBuildPart;
					
					
					FileVersion = fileMajor + "." + fileMinor + "." + fileBuild;

				} else	
				{
					FileVersion = "Not found" ;
				}
			}
			catch(FileNotFoundException)
			{
				return "Unknown";	
			}
			catch(System.Exception ) 
			{
				return "Unknown";	
			}

			return FileVersion;
	
		}

		/// <summary>
		/// Same folder selection as getCallaNexPOSVersion, but reads PushPoll.exe.
		/// </summary>
		private string getCallaNexPushPollVersion()
		{
			string FileVersion = string.Empty;
			int fileMajor = 0;
			int fileMinor = 0;
			int fileBuild = 0;
			double version= 0.0;
			string buildStr = "";
			string physicalDir = "C:\\Program Files";
			string pattern = "CallaNex *";
			int numChar2Remove = physicalDir.Length + pattern.Length;
			string[] directories;
			FileVersionInfo fileInfo;
	
			try 
			{
				directories = Directory.GetDirectories(physicalDir, pattern);
				if (directories.Length > 0) 
				{
					buildStr = directories[0].Substring(numChar2Remove , directories[0].Length - numChar2Remove);
					// Same parse and selection as the POS probe.
					version = Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture);

					string CallaNexPath = directories[0];
					foreach (string dir in directories) 
					{
						buildStr = dir.Substring(numChar2Remove , dir.Length - numChar2Remove);
						if ( Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture) > version ) 
						{
							version = Convert.ToDouble(buildStr, System.Globalization.CultureInfo.InvariantCulture);
							CallaNexPath = dir;
						}
					}
					
					// A missing PushPoll.exe in the chosen folder gives "Unknown".
					fileInfo = FileVersionInfo.GetVersionInfo(CallaNexPath + "\\PushPoll.exe");
					fileMajor = fileInfo.FileMajorPart;
					fileMinor = fileInfo.FileMinorPart;
					fileBuild = fileInfo.FileBuildPart;
					
					
					FileVersion = fileMajor + "." + fileMinor + "." + fileBuild;

				} else	
				{
					FileVersion = "Not found" ;
				}
			}
			catch(FileNotFoundException)
			{
				return "Unknown";	
			}
			catch(System.Exception ) 
			{
				return "Unknown";	
			}

			return FileVersion;
	
		}

		/// <summary>
		/// This gets the location of the CallaNex server.  An example would be THESERVER\CALLANEX
		/// There may be other ways to do this, but if the account running the SystemInfo
		/// gets access denied to the registry HKLM\Software\CallaNex\Server\Name
		/// This is inaccurate, since that is old CallaNex and the server may not be running.
		/// </summary>
		/// <returns></returns>
		private string getCallaNexServer()
		{
			string ServerName = string.Empty;
			string strValue = "";

			// A missing file returns "Not found" without opening anything. A file with no
			// ServerName line returns an empty string.
			FileInfo fi = new FileInfo("C:\\CallaNex.ini");
			if ( !fi.Exists)
			{
				ServerName = "Not found";
				return ServerName;
			}

			try
			{
				string curLine;
				FileStream fileStream = File.Open("C:\\CallaNex.ini", FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader streamReader = new StreamReader(fileStream);
				while ((curLine =  streamReader.ReadLine()) != null)
				{
					// Every line is read, so the last matching line wins. The prefix match is
					// case-sensitive and untrimmed, so " ServerName=" or "servername=" is not
					// matched.
					if ( curLine.StartsWith("ServerName=") == true)
					{
						// 11 is the length of "ServerName=", so "ServerName=HOST\DB" gives
						// "HOST\DB".
						strValue = curLine.Substring(11, curLine.Length - 11);
					}
				}
				// Closing the reader also closes the FileStream beneath it.
				streamReader.Close();
				ServerName = strValue;
			}
			catch (System.IO.IOException)
			{
				// Only IOException is turned into "Unknown". Other exceptions leave the method.
				return "Unknown";
			}
			return ServerName;
		}	

		/// <summary>
		/// This gets the database name from the CallaNex.ini file.  An example of this would be
		/// the 'CALLANEX'.  There might be other usses for this, such as being non-standard
		/// for a ned system.
		/// </summary>
		/// <returns></returns>
		private string getCallaNexDatabase()
		{
			string DatabaseName = string.Empty;
			string strValue = "";

			FileInfo fi = new FileInfo("C:\\CallaNex.ini");
			if ( !fi.Exists)
			{
				DatabaseName = "Not found";
				return DatabaseName;
			}

			try
			{
				string curLine;
				FileStream fileStream = File.Open("C:\\CallaNex.ini", FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader streamReader = new StreamReader(fileStream);
				while ((curLine =  streamReader.ReadLine()) != null)
				{
					if ( curLine.StartsWith("DatabaseName=") == true)
					{
						// 13 is the length of "DatabaseName=", so "DatabaseName=CALLANEX" gives
						// "CALLANEX". As with the server name, the last matching line wins.
						strValue = curLine.Substring(13, curLine.Length - 13);
					}
				}
				streamReader.Close();
				DatabaseName = strValue;
			}
			catch (System.IO.IOException)
			{
				return "Unknown";
			}
			return DatabaseName;
		}	
		/// <summary>
		/// This gets the POS Register from the system, which will be either 3 letters or
		/// '[none]'.
		/// </summary>
		/// <returns></returns>
		private string getCallaNexRegister()
		{
			string Register = string.Empty;
			// This default survives when the file exists but has no Register line.
			string strValue = "[none]";

			FileInfo fi = new FileInfo("C:\\CallaNex.ini");
			if ( !fi.Exists)
			{
				Register = "Not found";
				return Register;
			}

			try
			{
				string curLine;
				FileStream fileStream = File.Open("C:\\CallaNex.ini", FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader streamReader = new StreamReader(fileStream);
				while ((curLine =  streamReader.ReadLine()) != null)
				{
					if ( curLine.StartsWith("Register=") == true)
					{
						// 9 is the length of "Register=", so "Register=ABC" gives "ABC".
						strValue = curLine.Substring(9, curLine.Length - 9);
					}
				}
				streamReader.Close();
				Register = strValue;
			}
			catch (System.IO.IOException)
			{
				return "Unknown";
			}
			return Register;
		}	


	}
}

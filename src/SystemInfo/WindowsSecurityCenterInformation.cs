using System;
using System.Management;

namespace SystemInfo
{
	/// <summary>
	/// Retrieves Firewall and AntiVirus product information
	/// from Windows Security Center using WMI
	/// </summary>
	public class WindowsSecurityCenterInformation
	{
		#region "AntiVirus Support"
		/// <summary>
		/// Provides information about the anit virus product
		/// </summary>
		public class AntivirusProduct
		{
			private string _companyName;
			private string _displayName;
			private Guid _instanceGuid;
			private bool _onAccessScanningEnabled;
			private string _pathToSignedProductExe;
			private bool _productHasNotifiedUser;
			private bool _productUpToDate;
			private bool _productWantsWscNotifications;
			private Version _productVersion;

			#region "AntivirusProduct Properties"
			/// <summary>
			/// Provides the Antivirus product company name
			/// </summary>
			public string CompanyName
			{
				get { return _companyName; }
			}

			/// <summary>
			/// Provides the Antivirus product display name
			/// </summary>
			public string DisplayName
			{
				get { return _displayName; }
			}

			/// <summary>
			/// Provides the Antivirus product instance GUID
			/// </summary>
			public Guid InstanceGuid
			{
				get { return _instanceGuid; }
			}

			/// <summary>
			/// Indicates on whether On Access Scanning is enabled
			/// </summary>
			public bool OnAccessScanningEnabled
			{
				get { return _onAccessScanningEnabled; }
			}

			/// <summary>
			/// Provides the path to the signed Antivirus product
			/// </summary>
			public string PathToSignedProductExe
			{
				get { return _pathToSignedProductExe; }
			}

			/// <summary>
			/// Indicates if the Antivirus product has notified the user
			/// </summary>
			public bool ProductHasNotifiedUser
			{
				get { return _productHasNotifiedUser; }
			}

			/// <summary>
			/// Indicates if the Antivirus product is up to date
			/// </summary>
			public bool ProductUpToDate
			{
				get { return _productUpToDate; }
			}

			/// <summary>
			/// Indicates whether the Antivirus product wants Windows Security Center notifications
			/// </summary>
			public bool ProductWantsWscNotifications
			{
				get { return _productWantsWscNotifications; }
			}

			/// <summary>
			/// Provides the Antivirus product version
			/// </summary>
			public Version ProductVersion
			{
				get { return _productVersion; }
			}

			#endregion

			/// <summary>
			/// Constructor for AntvirusProduct class.  This class is populated
			/// when a system query is made
			/// </summary>
			public AntivirusProduct(string company, string product, Guid guid,
									bool onAccessScanningEnabled, string pathToExe,
									bool hasNotifiedUser,
									bool upToDate,
									bool wantsWscNotifications, Version version)
			{
				_companyName = company;
				_displayName = product;
				_instanceGuid = guid;
				_onAccessScanningEnabled = onAccessScanningEnabled;
				_pathToSignedProductExe = pathToExe;
				_productHasNotifiedUser = hasNotifiedUser;
				_productUpToDate = upToDate;
				_productWantsWscNotifications = wantsWscNotifications;
				_productVersion = version;
			}
		}
		#endregion --"AntivirusProduct"

		#region "Firewall Support"
		/// <summary>
		/// Provides information about the firewall product
		/// </summary>
		public class FirewallProduct 
		{
			private string _companyName;
			private string _displayName;
			private Guid _instanceGuid;
			private bool _enabled;
			private string _pathToSignedProductExe;
			private bool _productHasNotifiedUser;
			private bool _productWantsWscNotifications;
			private Version _productVersion;

			#region "FirewallProduct Properties"

			/// <summary>
			/// Provides the Firewall product company name
			/// </summary>
			public string CompanyName
			{
				get { return _companyName; }
			}

			/// <summary>
			/// Provides the Firewall product display name
			/// </summary>
			public string DisplayName
			{
				get { return _displayName; }
			}

			/// <summary>
			/// Provides the Firewall product instance GUID
			/// </summary>
			public Guid InstanceGuid
			{
				get { return _instanceGuid; }
			}

			/// <summary>
			/// Indicates if the Firewall product is enabled
			/// </summary>
			public bool Enabled
			{
				get { return _enabled; }
			}

			/// <summary>
			/// Provides the path to the signed Firewall product
			/// </summary>
			public string PathToSignedProductExe
			{
				get { return _pathToSignedProductExe; }
			}

			/// <summary>
			/// Indicates if the Firewall product has notified the user
			/// </summary>
			public bool ProductHasNotifiedUser
			{
				get { return _productHasNotifiedUser; }
			}

			/// <summary>
			/// Indicates whether the Firewall product wants Windows Security Center notifications
			/// </summary>
			public bool ProductWantsWscNotifications
			{
				get { return _productWantsWscNotifications; }
			}

			/// <summary>
			/// Provides the Firewall product version
			/// </summary>
			public Version ProductVersion
			{
				get { return _productVersion; }
			}
			#endregion

			/// <summary>
			/// Cosntructor for the FirewallProduct class.  This object is populated
			/// when a system query is done
			/// </summary>
			public FirewallProduct(string company, string product, Guid guid,
				bool enabled,
				string pathToExe,
				bool hasNotifiedUser,
				bool wantsWscNotifications, Version version)
			{
				_companyName = company;
				_displayName = product;
				_instanceGuid = guid;
				_enabled = enabled;
				_pathToSignedProductExe = pathToExe;
				_productHasNotifiedUser = hasNotifiedUser;
				_productWantsWscNotifications = wantsWscNotifications;
				_productVersion = version;
			}
		}
		#endregion --"Firewall Support"

		private AntivirusProduct[] _antiVirus;
		private FirewallProduct[] _firewall;

		#region "Firewall Properties"
		/// <summary>
		/// Allows access to the Firewall product information
		/// </summary>
		public FirewallProduct[] FirewallProducts
		{
			get { return _firewall; }
		}
		#endregion

		#region "AntiVirus Properties"
		/// <summary>
		/// Allows environment to access the Antivirus product information
		/// </summary>
		public AntivirusProduct[] AntiVirusProducts
		{
			get { return _antiVirus; }
		}
		#endregion

		#region "Utility methods"
		/// <summary>
		/// Performs a null check on the passed in PropertyValue and
		/// returns a String result
		/// </summary>
		/// <param name="pd"></param>
		/// <returns></returns>
		private string getPropertyValueString(PropertyData pd)
		{
			// A missing property or a null value both become "". The Guid and Version parsing below
			// then gives an empty Guid and a null Version.
			if ( pd != null && pd.Value != null )
				return pd.Value.ToString();
			else
				return string.Empty;
		}
		#endregion --"Utility methods"

		/// <summary>
		/// Main method for the WindowsSecurityCenterInformation class.  This method
		/// retrieves the AntiVirus and Firewall information provided by the
		/// Vista and Xp operating systems
		/// </summary>
		public WindowsSecurityCenterInformation()
		{
			ManagementPath managementPath;
			ManagementScope managementScope;
			ObjectQuery query;

			#region "Antivirus"
			// Get AntiVirus information
			managementPath = new ManagementPath(@"\\.\root\SecurityCenter");
			managementScope = new ManagementScope(managementPath);
			query = new ObjectQuery("WQL", "SELECT * FROM AntivirusProduct");
			try 
			{ 
				using(ManagementObjectSearcher searcher = new ManagementObjectSearcher(managementScope, query))
				using (ManagementObjectCollection objectCollection = searcher.Get())
				{
					// The array is sized from Count, and index fills it in enumeration order.
					if (objectCollection.Count > 0)
					{
						_antiVirus = new AntivirusProduct[objectCollection.Count];
						int index = 0;
						foreach (ManagementObject managementObject in objectCollection)
						{
							// From OS major version 6 on, the class exposes pathToSignedProductExe
							// and the notification flags. Below 6, the path comes from
							// pathToEnableOnAccessUI instead.
							if (System.Environment.OSVersion.Version.Major >= 6)
							{
								string companyName = getPropertyValueString(managementObject.Properties["companyName"]);
								string displayName = getPropertyValueString(managementObject.Properties["displayName"]);
								// An empty or malformed instanceGuid gives an empty Guid.
								Guid guid = Guid.Empty; Guid.TryParse(getPropertyValueString(managementObject.Properties["instanceGuid"]), out guid);
								// If TryParse fails, the flag is left false, so an unreadable
								// value reads as disabled.
								bool tempOnAccessScanningEnabled = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["onAccessScanningEnabled"]), out tempOnAccessScanningEnabled);
								string pathToSignedProductExe = getPropertyValueString(managementObject.Properties["pathToSignedProductExe"]);
								bool tempProductHasNotifiedUser = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["productHasNotifiedUser"]), out tempProductHasNotifiedUser);
								bool tempProductUpToDate = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["productUpToDate"]), out tempProductUpToDate);
								bool tempProductWantsWscNotifications = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["productWantsWscNotifications"]), out tempProductWantsWscNotifications);
								// A versionNumber that is empty or not a version gives null.
								Version version = null; Version.TryParse(getPropertyValueString(managementObject.Properties["versionNumber"]), out version);
								_antiVirus[index] = new AntivirusProduct(companyName, displayName, guid,
									tempOnAccessScanningEnabled,
									pathToSignedProductExe,
									tempProductHasNotifiedUser,
									tempProductUpToDate,
									tempProductWantsWscNotifications,
									version);
							}
							else
							{
								string companyName = getPropertyValueString(managementObject.Properties["companyName"]);
								string displayName = getPropertyValueString(managementObject.Properties["displayName"]);
								Guid guid = Guid.Empty; Guid.TryParse(getPropertyValueString(managementObject.Properties["instanceGuid"]), out guid);
								bool tempOnAccessScanningEnabled = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["onAccessScanningEnabled"]), out tempOnAccessScanningEnabled);
								string pathToSignedProductExe = getPropertyValueString(managementObject.Properties["pathToEnableOnAccessUI"]);
								bool tempProductHasNotifiedUser = false; // For XP there is no notification property
								bool tempProductUpToDate = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["productUpToDate"]), out tempProductUpToDate);
								bool tempProductWantsWscNotifications = false; // For XP there is no productWantsWscNotifications property (was added in Vista)
								Version version = null; Version.TryParse(getPropertyValueString(managementObject.Properties["versionNumber"]), out version);
								_antiVirus[index] = new AntivirusProduct(companyName, displayName, guid,
									tempOnAccessScanningEnabled,
									pathToSignedProductExe,
									tempProductHasNotifiedUser,
									tempProductUpToDate,
									tempProductWantsWscNotifications,
									version);
							}
							index++;
						}
					}
					else
					{
						_antiVirus = null;
					}
				}
			 }
			catch (ManagementException) 
			{
				_antiVirus = null;
			}
			#endregion--"Antivirus"

			#region "Firewall"
			// Get Firewall information
			query = new ObjectQuery("WQL", "SELECT * FROM FirewallProduct");
			{
				try
				{

					// Same scope as the antivirus query, with the same rules for null results and
					// unreadable Guid or Version values.
					using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(managementScope, query))
					using(ManagementObjectCollection objectCollection = searcher.Get())
					{
						if (objectCollection.Count > 0)
						{
							_firewall = new FirewallProduct[objectCollection.Count];
							int index = 0;
							foreach (ManagementObject managementObject in objectCollection)
							{
								// Below major version 6, the path comes from pathToEnableUI, and
								// both notification flags stay false.
								if (System.Environment.OSVersion.Version.Major >= 6)
								{
									string companyName = getPropertyValueString(managementObject.Properties["companyName"]);
									string displayName = getPropertyValueString(managementObject.Properties["displayName"]);
									Guid guid = Guid.Empty; Guid.TryParse(getPropertyValueString(managementObject.Properties["instanceGuid"]), out guid);
									bool tempEnabled = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["enabled"]), out tempEnabled);
									string pathToSignedProductExe = getPropertyValueString(managementObject.Properties["pathToSignedProductExe"]);
									bool tempProductHasNotifiedUser = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["productHasNotifiedUser"]), out tempProductHasNotifiedUser);
									bool tempProductWantsWscNotifications = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["productWantsWscNotifications"]), out tempProductWantsWscNotifications);
									Version version = null; Version.TryParse(getPropertyValueString(managementObject.Properties["versionNumber"]), out version);
									_firewall[index] = new FirewallProduct(companyName, displayName, guid,
										tempEnabled,
										pathToSignedProductExe,
										tempProductHasNotifiedUser,
										tempProductWantsWscNotifications,
										version);
								}
								else
								{
									// The properties in XP and Vista are named differently
									string companyName = getPropertyValueString(managementObject.Properties["companyName"]);
									string displayName = getPropertyValueString(managementObject.Properties["displayName"]);
									Guid guid = Guid.Empty; Guid.TryParse(getPropertyValueString(managementObject.Properties["instanceGuid"]), out guid);
									bool tempEnabled = false; Boolean.TryParse(getPropertyValueString(managementObject.Properties["enabled"]), out tempEnabled);
									string pathToSignedProductExe = getPropertyValueString(managementObject.Properties["pathToEnableUI"]);
									bool tempProductHasNotifiedUser = false; // For XP there is no productHasNotifiedUser property
									bool tempProductWantsWscNotifications = false; // For XP there is no productWantsWscNotifications property (was added in Vista)
									Version version = null; Version.TryParse(getPropertyValueString(managementObject.Properties["versionNumber"]), out version);
									_firewall[index] = new FirewallProduct(companyName, displayName, guid,
										tempEnabled,
										pathToSignedProductExe,
										tempProductHasNotifiedUser,
										tempProductWantsWscNotifications,
										version);
								}
								index++;
							}
						}
						else
						{
							_firewall = null;
						}
					}
				
				}
				catch (ManagementException)
				{
					_firewall = null;
				}
			}
			#endregion--"Firewall"
		}
	}
}

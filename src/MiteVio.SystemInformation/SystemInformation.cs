using System;
using System.Management;

namespace MiteVio.SystemInformation
{
    /// <summary>
    /// Returns information about the hardware.
    /// </summary>
	public class SystemInformation
	{
        //instance variables
        private string systemManufacturer;
        private string systemModel;
        private string systemSerialNumber;
        private ManagementClass Win32_ComputerSystem = new ManagementClass("Win32_ComputerSystem");
        private ManagementObjectCollection Win32_ComputerSystemProperties;
        private ManagementClass Win32_ComputerSystemProduct = new ManagementClass("Win32_ComputerSystemProduct");
        private ManagementObjectCollection Win32_ComputerSystemProductProperties;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public SystemInformation()
		{
            // Both WMI collections are fetched before the getters run, and each getter reads them
            // in order.
            Win32_ComputerSystemProperties = Win32_ComputerSystem.GetInstances();
            Win32_ComputerSystemProductProperties = Win32_ComputerSystemProduct.GetInstances();
            systemManufacturer = getManufacturer();
            systemModel = getModel();
            systemSerialNumber = getSystemSerialNumber();
            // The getters have read the collections, so their WMI resources are released.
            Win32_ComputerSystemProperties.Dispose();
            Win32_ComputerSystemProductProperties.Dispose();
            Win32_ComputerSystem.Dispose();
            Win32_ComputerSystemProduct.Dispose();
		}

        /// <summary>
        /// Gets the manufacturer name using WMI.
        /// </summary>
        /// <returns>String with manufacturer name.</returns>
        private string getManufacturer()
        {
            string result = "";
            // Takes the first non-empty manufacturer; if every instance is blank the result stays
            // empty. WMI errors here are not caught and leave the constructor.
            foreach (ManagementObject mo in Win32_ComputerSystemProperties)
            {
                result = Convert.ToString(mo.GetPropertyValue("Manufacturer"));
                if (result != "")
                {
                    break;
                } //end if
            } //end foreach
            return result;
        }

        /// <summary>
        /// Gets the model information using WMI.
        /// </summary>
        /// <returns></returns>
        private string getModel()
        {
            string result = "";
            foreach (ManagementObject mo in Win32_ComputerSystemProductProperties)
            {
                // The model comes from the Name property of the product class, not from
                // Win32_ComputerSystem.
                result = Convert.ToString(mo.GetPropertyValue("Name"));
                if (result != "")
                {
                    break;
                } //end if
            } //end foreach
            return result;
        }

        /// <summary>
        /// Returns the system's serial number.
        /// </summary>
        /// <returns>System serial number as a string.</returns>
        private string getSystemSerialNumber()
        {
            string result="";
            try
            {
                // Only a ManagementException from the query is mapped to the fallback text; an
                // empty identifying number on all instances gives an empty string.
                foreach (ManagementObject mo in Win32_ComputerSystemProductProperties)
                {
                    result = Convert.ToString(mo.GetPropertyValue("IdentifyingNumber"));
                    if (result != "")
                    {
                        break;
                    } //end if
                } //end foreach
            } //end try
            catch (ManagementException)
            {
                result = "No system serial number found";
            } //end catch
            return result;
        }

        /// <summary>
        /// Returns the system manufacturer.
        /// </summary>
        /// <returns></returns>
        public string SystemManufacturer
        {
            get
            {
                return systemManufacturer;
            }
        }

        /// <summary>
        /// Returns the system model.
        /// </summary>
        /// <returns></returns>
        public string SystemModel
        {
            get
            {
                return systemModel;
            }
        }

        /// <summary>
        /// Returns the system serial number.
        /// </summary>
        /// <returns></returns>
        public string SystemSerialNumber
        {
            get
            {
                return systemSerialNumber;
            }
        }
	}
}

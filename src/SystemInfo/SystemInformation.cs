/*
 * Reads the computer's manufacturer, model and serial number from WMI once, at construction, and
 * exposes them as read-only strings. The constructor takes instance snapshots of
 * Win32_ComputerSystem and Win32_ComputerSystemProduct, runs the three getters against those
 * snapshots, then disposes both collections and both classes. The getters therefore have to run
 * before that disposal. The manufacturer comes from the computer-system class; the model and
 * serial come from the product class.
 */
using System;
using System.Management;  // to get system information
namespace SystemInfo
{
    #region SystemInformation class

    /// <summary>
    /// Class containing system information
    /// </summary>
    public class SystemInformation
    {
        #region Local variables

        /// <summary>
        /// Snapshot of Win32_ComputerSystem instances, usable only between GetInstances and Dispose
        /// in the constructor.
        /// </summary>
        ManagementObjectCollection Win32_ComputerSystemProperties;
        ManagementObjectCollection Win32_ComputerSystemProductProperties;

        private string systemManufacturer;
        private string systemModel;
        private string systemSerialNumber;
        ManagementClass Win32_ComputerSystem = new ManagementClass("Win32_ComputerSystem");
        ManagementClass Win32_ComputerSystemProduct = new ManagementClass("Win32_ComputerSystemProduct");

        #endregion

        #region Properties

        /// <summary>
        /// Get the system manufacturer
        /// </summary>
        public string SystemManufacturer
        {
            get { return systemManufacturer; }
        }
        /// <summary>
        /// Get the system model
        /// </summary>
        public string SystemModel
        {
            get { return systemModel; }
        }
        /// <summary>
        /// Get the system serial number
        /// </summary>
        public string SystemSerialNumber
        {
            get { return systemSerialNumber; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Fill-up class properties
        /// </summary>
        public SystemInformation()
        {
            // Both snapshots must exist before the getters run, because the getters only enumerate
            // these fields and never query WMI themselves.
            Win32_ComputerSystemProperties = Win32_ComputerSystem.GetInstances();
            Win32_ComputerSystemProductProperties = Win32_ComputerSystemProduct.GetInstances();

            systemManufacturer = getManufacturer();
            systemModel = getModel();
            systemSerialNumber = getSystemSerialNumber();
            // The getters have read the snapshots, so their WMI resources are released.
            Win32_ComputerSystemProperties.Dispose();
            Win32_ComputerSystemProductProperties.Dispose();
            Win32_ComputerSystem.Dispose();
            Win32_ComputerSystemProduct.Dispose();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Get the system manufacturer
        /// </summary>
        /// <returns></returns>
        private string getManufacturer()
        {
            string manufacturer = string.Empty;
            
            // Keeps the first non-empty Manufacturer. Convert.ToString turns a null property into
            // an empty string, so a null value moves on to the next instance, and with no
            // instances the result stays empty.
            foreach (ManagementObject mo in Win32_ComputerSystemProperties)
            {
                manufacturer = Convert.ToString(mo.GetPropertyValue("Manufacturer"));
                if (manufacturer != "") break;
            }
            
            return manufacturer;
        }
        /// <summary>
        /// Get the system model
        /// </summary>
        /// <returns></returns>
        private string getModel()
        {
            string model = string.Empty;
            
            foreach (ManagementObject mo in Win32_ComputerSystemProductProperties)
            {
                // The model is read from the product class's Name property, not from the
                // computer-system class.
                model = Convert.ToString(mo.GetPropertyValue("Name"));
                if (model != "") break;
                             
            }
            
            return model;
        }
        /// <summary>
        /// Get the system serial number
        /// </summary>
        /// <returns></returns>
        private string getSystemSerialNumber()
        {
            string serial = string.Empty;

            try
            {
                foreach (ManagementObject mo in Win32_ComputerSystemProductProperties)
                {
                    serial = Convert.ToString(mo.GetPropertyValue("IdentifyingNumber"));
                    if (serial != "") break;
                }
            }
            catch (ManagementException)
            {
                // Only a ManagementException is replaced by this text; any other exception leaves
                // the constructor to its caller.
                serial = "No system serial number found"; 
            }
            
            return serial;
        }

        #endregion 
    }

    #endregion
}

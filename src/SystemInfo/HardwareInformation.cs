/*
 * Collects sound, video and network adapter descriptions through WMI once, in the constructor, and
 * exposes them as read-only properties. Each helper opens and disposes its own query, so their
 * order does not matter. Three of them turn an exception inside their try into placeholder text,
 * two catch only ManagementException, and the primary network card lookup catches nothing, so its
 * exceptions leave the constructor.
 */
using System;
using System.Management;
namespace SystemInfo
{
    public class HardwareInformation
    {
        private string soundCardName;
        private string[] soundCardNames;
        private string videoCardName;
        private string videoCardMemory;
        private string primaryNetworkCardName;
        private string[] networkCardNames;
        public string SoundCard { get { return soundCardName; } }
        public string[] SoundCards { get { return soundCardNames; } }
        public string VideoCard { get { return videoCardName; } }
        public string VideoCardMemory { get { return videoCardMemory; } }
        public string PrimaryNetworkCard { get { return primaryNetworkCardName; } }
        public string[] NetworkCards { get { return networkCardNames; } }

        public HardwareInformation()
        {
            soundCardName = getSoundCard();
            soundCardNames = getSoundCards();
            videoCardName = getVideoCard();
            videoCardMemory = getVideoRAM();
            primaryNetworkCardName = getPrimaryNetworkCard();
            networkCardNames = getNetworkCards();
        }

        
        /// <summary>
        /// Every property of every sound device is visited and each non-empty value overwrites the
        /// previous one, so with two devices the second one's description is returned; the default
        /// text remains when nothing is found.
        /// </summary>
        private string getSoundCard()
        {
            string soundCard = "No sound cards detected";
            SelectQuery query = null;
            ManagementObjectSearcher objectSearcher = null;
            try
            {
                query = new SelectQuery("SELECT Description FROM Win32_SoundDevice");
                objectSearcher = new ManagementObjectSearcher(query);

                try
                {
                    foreach (ManagementObject managementObject in objectSearcher.Get())
                    {

                        foreach (PropertyData property in managementObject.Properties)
                        {
                            // A null property value throws here, and the inner handler then
                            // returns "Unknown".
                            if (property.Value.ToString() != "")
                            {

                                soundCard = property.Value.ToString();

                            }
                        }
                    }
                }
                catch (Exception) { soundCard = "Unknown"; }
                finally
                {
                    objectSearcher.Dispose();
                }
            }
            catch (Exception) { soundCard = "No sound cards detected"; }
            finally
            {
                if (objectSearcher != null)
                    objectSearcher.Dispose();
                if (query != null)
                    query = null;
            }
            return soundCard;
        }

        private string[] getSoundCards()
        {
            string[] soundCards;
            try
            {
                ManagementClass managementClass = new ManagementClass("Win32_SoundDevice");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                soundCards = new string[managementObjectCollection.Count];
                int i = 0;
                // No instances yields a one-element array holding the placeholder, as does a
                // ManagementException below, so a returned array has at least one entry; other
                // exceptions propagate.
                if (managementObjectCollection.Count <= 0)
                {
                    soundCards = new string[1];
                    soundCards[0] = "No sound cards detected";
                }
                else
                {
                    soundCards = new string[managementObjectCollection.Count];
                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        // A null Description becomes a null entry in the array.
                        soundCards[i] = (string)managementObject.GetPropertyValue("Description");
                        i++;
                    }
                }
                managementObjectCollection.Dispose();
                managementClass.Dispose();
            }
            catch (ManagementException)
            {
                soundCards = new string[1];
                soundCards[0] = "No sound cards detected";
            }
            return soundCards;
        }

        private string getVideoCard()
        {
            string videoCard = string.Empty;

            SelectQuery selectQuery = new SelectQuery("SELECT Description FROM Win32_VideoController");
            ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(selectQuery);
            try
            {
                foreach (ManagementObject managementObject in objectSearcher.Get())
                {

                    foreach (PropertyData property in managementObject.Properties)
                    {
                        // The emptiness check on videoCard keeps the first non-empty description:
                        // break leaves only the inner loop, so later controllers are still visited
                        // but ignored.
                        if (property.Value.ToString() != "" && string.IsNullOrEmpty(videoCard))
                        {
                            
                            videoCard = property.Value.ToString();
                            break;
                            
                        }
                    }
                }
            }
            catch (Exception) { videoCard = "Unknown"; }
            finally
            {
                objectSearcher.Dispose();
            }

            return videoCard;
        }

        private string getVideoRAM()
        {
            string videoRAM = string.Empty;
            long convVal = 0;
            ManagementObjectSearcher objectSearcher = null;
            try
            {
                SelectQuery selectQuery = new SelectQuery("SELECT AdapterRAM FROM Win32_VideoController");
                objectSearcher = new ManagementObjectSearcher(selectQuery);

                foreach (ManagementObject managementObject in objectSearcher.Get())
                {

                    foreach (PropertyData property in managementObject.Properties)
                    {
                        // Each controller overwrites the previous result, so the last one with a
                        // value wins; a null value throws on ToString and the whole result becomes
                        // the placeholder text.
                        if (property.Value.ToString() != "" && property.Value.ToString() != null)
                        {

                            videoRAM = property.Value.ToString();
                            convVal = Convert.ToInt64(videoRAM);
                            // AdapterRAM is in bytes and integer division truncates to whole
                            // megabytes, e.g. 1073741824 becomes 1024 and 1610612735 becomes 1535.
                            convVal = (convVal / 1024) / 1024;
                            videoRAM = convVal.ToString() + " MB";
                        }
                    }
                }
            }
            catch (Exception) { videoRAM = "Unknown (May indicate integrated controller)"; }
            finally
            {
                if (objectSearcher != null)
                    objectSearcher.Dispose();
            }
            return videoRAM;
        }

        private string getPrimaryNetworkCard()
        {
            string card = string.Empty;

            ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();

            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                // Only an adapter whose DeviceID is exactly the string "1" is taken; with none,
                // the result is empty.
                if ((string)managementObject.GetPropertyValue("DeviceID") == "1")
                {
                    card = (string)managementObject.GetPropertyValue("Description");
                }
            }
            managementClass.Dispose(); managementObjectCollection.Dispose();

            return card;
        }

        private string[] getNetworkCards()
        {
            string[] cards;
            try
            {
                ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapter");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                // One entry per adapter, with no filtering, and an empty array when there are
                // none, unlike the sound card list.
                cards = new string[managementObjectCollection.Count];
                int i = 0;
                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    cards[i] = (string)managementObject.GetPropertyValue("Description");
                    i++;
                }
                managementClass.Dispose();
                managementObjectCollection.Dispose();
            }
            catch (ManagementException)
            {
                cards = new string[1];
                cards[0] = "No networks cards found";
            }
            return cards;
        }
    }
}

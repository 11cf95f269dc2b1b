/*
 * Answers three environment questions for the HPCPR path through one lazily created shared
 * instance: whether any Bluetooth LE enumerator device shows up in WMI, whether the registry
 * reports a Windows 10 product at or past a minimum release, and whether a profile XML file sets
 * its layout to HPCPR. Each check catches its own exceptions and returns a fixed fallback instead
 * of throwing. The layout check reads ProfileFolderPath, so that field must be set on the shared
 * instance first.
 */
using System;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using System.Management;

namespace ObsaVex
{
    public class HPCPRHelper
    {
        private HPCPRHelper()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and hands the same one back afterwards, so
        /// ProfileFolderPath set by one caller is seen by all.
        /// </summary>
        public static HPCPRHelper get()
        {
            if (mInstance == null)
            {
                mInstance = new HPCPRHelper();
            }

            return mInstance;
        }
        
        public bool IsBluetoothON()
        {
            bool IsBluetoothON = true;

            try
            { 
                // Queries Win32_PnPEntity for devices bound to the BthLEEnum service; a count of
                // zero is taken to mean Bluetooth is off.
                using (ManagementObjectSearcher SearchEngine = new ManagementObjectSearcher(new SelectQuery("SELECT DeviceId FROM Win32_PnPEntity WHERE service = 'BthLEEnum'")))
                {
                    if (SearchEngine.Get().Count == 0)
                    {
                        // No Device good
                        IsBluetoothON = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DaltaRix.Tools.Log.Error(ex, "Error checking whether bluetooth is ON/OFF");
                // When the query fails the error is logged and the answer stays true.
                IsBluetoothON = true;
            }

            return IsBluetoothON;
        }
        
        public bool CheckIfOperatingSystemVersionIsSupported()
        {
            bool IsOperatingSysSupported = false;
            string OSProductName = null;
            string OSReleaseVersion = null;

            try
            { 
                OSProductName = Registry.GetValue(m_ProductNameRegistryEntry, m_ProductName, "").ToString();
                OSReleaseVersion = Registry.GetValue(m_ReleaseIdRegistryEntry, m_ReleaseId, "").ToString();

                // ReleaseId is compared as a string, not a number: with a ProductName containing
                // "10", "1809" passes against "1803" while "1709" fails. An empty value fails
                // here, and any exception is reported as unsupported.
                if(    !String.IsNullOrEmpty(OSProductName) 
                    && !String.IsNullOrEmpty(OSReleaseVersion) 
                    && OSProductName.Contains(m_WindowsOSNumber) 
                    && (OSReleaseVersion.CompareTo(m_MinimumOSVersionSupported) >= 0))
                {
                    IsOperatingSysSupported = true;
                }
            }
            catch (Exception ex)
            {
                DaltaRix.Tools.Log.Error(ex, "Error checking the operating system version");
                IsOperatingSysSupported = false;
            }

            return IsOperatingSysSupported;
        }

        public bool IsLayoutInHPCPRMode()
        {
            bool IsLayoutInHPCPR = false;
            XmlNodeList NodeLayoutMode = null;

            try
            {
                XmlDocument xmlLSHDoc = new XmlDocument();
                xmlLSHDoc.Load(ProfileFolderPath + m_ZalrevelSimulationHomeFileName);
                NodeLayoutMode = xmlLSHDoc.GetElementsByTagName(m_LayoutTag);

                // Only the first LayoutID element counts, and its text is matched ignoring case,
                // so "hpcpr" qualifies; a missing file, bad XML or no such element all return
                // false.
                if ((NodeLayoutMode != null) && (NodeLayoutMode.Count > 0) && (string.Compare(NodeLayoutMode[0].InnerText, m_HPCPRMode, true) == 0))
                {
                    IsLayoutInHPCPR = true;
                }
            }
            catch(Exception)
            { 
                IsLayoutInHPCPR = false;
            }

            return IsLayoutInHPCPR;
        }
        
        private static HPCPRHelper mInstance = null;
        public string ProfileFolderPath = string.Empty;

        // Current HPCPR mode check "Zalrevel Simulation Home\\Zalrevel Simulation Home.xml" : LayoutID : HPCPR
        private static readonly string m_ZalrevelSimulationHomeFileName = "\\\\Zalrevel Simulation Home.xml";
        private static readonly string m_LayoutTag = "LayoutID";
        private static readonly string m_HPCPRMode = "HPCPR";
        
        // Operating system check
        private static readonly string m_ProductNameRegistryEntry = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
        private static readonly string m_ReleaseIdRegistryEntry = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
        private static readonly string m_ProductName = "ProductName";
        private static readonly string m_ReleaseId = "ReleaseId"; 
        private static readonly string m_WindowsOSNumber = "10";
        private static readonly string m_MinimumOSVersionSupported = "1803";
    }
}

/*
 * Reads system and battery data for a battery check tool and turns stored test results into
 * warranty verdicts, report objects, registry values and XML output files. loadTestResultsXml
 * fills the two-slot results array from a results file and then rewrites the Dynamic registry
 * value. The reporting, logging, legacy-file and warranty-flag methods read the results from the
 * application's "results" property instead. Warranty decisions combine a battery date parsed from
 * the battery serial, a system date parsed from the BIOS serial and an install date from the
 * registry or the warranty library. Paths, language and country come from registry values under
 * one vendor key, with fallbacks to Program Files, the thread culture and the current region. Most
 * methods catch every exception and return a default such as an empty string, null, false or the
 * year-1 date, so callers must test for those values rather than expect exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Management;

using System.Windows;
using System.Windows.Data;
using System.Windows.Shapes;

using System.Xml;
using System.Globalization;

using Microsoft.Win32;

using System.Runtime.InteropServices;

using IXVEVO.SupportFramework.ServiceManager.Interfaces;

using IXVEVO.SupportFramework.Common.AppProperties;
using IXVEVO.SupportFramework.Common.Security;
using IXVEVO.SupportFramework.HPSFReporting;
using IXVEVO.SupportFramework.Common.Utilities;
using System.Diagnostics;
using PRITEVEL.Model;
using System.Security.Cryptography.X509Certificates;
using Validation = IXVEVO.SupportFramework.Common.Security.Validation;
using Application = System.Windows.Application;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;
using IXVEVO.SupportFramework.HPSFWarranty;
using System.Text;


namespace PRITEVEL
{
    /// <summary>
    /// Keeps per-run state in instance fields: up to two battery results, the SKU, product name and
    /// BIOS serial filled by getSysInformation, the cached warranty start date, and the test date
    /// parts that getWarrantyID passes to the native routine.
    /// </summary>
    class csSettings
    {
        /// <summary>
        /// Imported so getWarrantyID can load the native warranty DLL from its full install path
        /// before calling into it; the returned module handle is ignored.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern Int32 LoadLibrary(String str);

        /// <summary>
        /// Native warranty ID routine: it writes into the StringBuilder up to BufferSize
        /// characters, computed from the serial, a code, a start date and a test date each split
        /// into year, month and day, plus a trailing byte that getWarrantyID always passes as 3.
        /// </summary>
        [DllImport("HPWarrantyIDDll.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        public static extern void SysDiagsCalculateWarrantyID(StringBuilder pWarrantyID, UInt16 BufferSize, String serialNumber, UInt16 fc, 
                                                                UInt16 wsdYear, UInt16 wsdMonth, UInt16 wsdDay, UInt16 tdYear, UInt16 tdMonth, UInt16 tdDay, Byte ver);

        /// <summary>
        /// Returned by getWarrantyID whenever any step throws, so callers receive a string in the
        /// usual five-group shape instead of an exception.
        /// </summary>
        private string defWID = "00000-00000-00000-00000-00000";

        /// <summary>
        /// Holds up to two results in the order loadTestResultsXml stores them; UpdateDynamicValue
        /// reports index 0 as the primary battery and index 1 as the second one, and an unused slot
        /// stays null.
        /// </summary>
        private BCResults[] bcresults = new BCResults[2];
        private ArrayList debugProperties = new ArrayList();

        /// <summary>
        /// Test date parts written by setTestDate right before the native call in getWarrantyID;
        /// until that runs they hold 0.
        /// </summary>
        private UInt16 tdYear;
        private UInt16 tdMonth;
        private UInt16 tdDay;


        /// <summary>
        /// Result codes read from the results file. The OK, CALIBRATE, WEAK and VERY_WEAK families
        /// each pair a base code with variants ending in 1 to 4; mapResult treats every member of a
        /// family alike, and getAPIMessage does so for every family except OK.
        /// </summary>
        internal const int OK = 0x00;
        internal const int OK_NO_AC = 0x01;
        internal const int OK_MULTI_BATTERY = 0x02;
        internal const int OK_TEMP = 0x03;
        internal const int OK_DEEP_DISCHARGE = 0x04;

        internal const int CALIBRATE = 0x20;
        internal const int CALIBRATE_NO_AC = 0x21;//RC_STATUS_CALIBRATE_NO_AC  0x21
        internal const int CALIBRATE_MUTLI_BATTERY = 0x22;
        internal const int CALIBRATE_TEMP = 0x23;
        internal const int CALIBRATE_DEEP_DISCHARGE = 0x24;

        internal const int WEAK = 0x30;
        internal const int WEAK_NO_AC = 0x31;
        internal const int WEAK_MUTLI_BATTERY = 0x32;
        internal const int WEAK_TEMP = 0x33;
        internal const int WEAK_DEEP_DISCHARGE = 0x34;

        /// <summary>
        /// Hard failure codes: getAPIMessage gives all of them the replace-battery message, while
        /// mapResult has a distinct value for most of them and none for BLOWN_FUSE, which falls to
        /// its default.
        /// </summary>
        internal const int BAD_CELL = 0x40;
        internal const int TEMPERATURE_ALARM = 0x41;
        internal const int BLOWN_FUSE = 0x42;
        internal const int BAD_DESIGN_VOLTAGE = 0x44;
        internal const int NOT_CHARGING = 0x45;
        internal const int VOLTAGE_OUT_OF_SPEC = 0x46;
        internal const int CORRUPT_CAPACITY = 0x47;
        internal const int TRICKLE_OVERCHARGE = 0x48;
        internal const int LOW_VOLTAGE_DISABLE = 0x49;

        internal const int VERY_WEAK = 0x70;
        internal const int VERY_WEAK_NO_AC = 0x71;
        internal const int VERY_WEAK_MUTLI_BATTERY = 0x72;
        internal const int VERY_WEAK_TEMP = 0x73;
        internal const int VERY_WEAK_DEEP_DISCHARGE = 0x74;
                    
        /// <summary>
        /// AddLightHouseData leaves results with this code out when it totals NumBatteries.
        /// </summary>
        internal const int NO_BATTERY = 0x60;
                    
        /// <summary>
        /// For these codes getAPIMessage returns the unknown-state message and mapResult returns
        /// its default.
        /// </summary>
        internal const int INVALID_DATA = 0x90;
        internal const int BATTERY_NOT_COMMUNICATING = 0x91;
        internal const int BATTERY_BUSY = 0x92;
        internal const int BATTERY_TEST_FAIL = 0x93;
        internal const int BATTERY_UI_FAIL = 0x94;
        internal const int NO_CHARGE = 0x95;

        internal const int ONE_YEAR = 1;
        internal const int LONG_LIFE = 3;//CSP 3=Long Life=36 months 
        
        /// <summary>
        /// Written by getSysInformation or its XP variant; getSystemManufactureDate calls
        /// getSysInformation first, so serialNumber is refreshed before it is parsed.
        /// </summary>
        internal string pNumber;
        internal string serialNumber;
        internal string pName;
        /// <summary>
        /// Cache behind WarrantyStartDate; it holds the default DateTime until the first read fills
        /// it.
        /// </summary>
        private DateTime wsd;

        /// <summary>
        /// Returns the array itself, so LoadLightHouseTemplate and AddLightHouseData see exactly
        /// what loadTestResultsXml stored.
        /// </summary>
        public BCResults[] Results
        {
            get
            {
                return bcresults;
            }
        }

        public DateTime WarrantyStartDate
        {
            get
            {
                // A DateTime field starts equal to new DateTime(1, 1, 1), so the library is asked
                // only until a read succeeds. The returned string is split as yyyyMMdd: "20150317"
                // gives 17 March 2015. A shorter or non-numeric string throws out of the getter,
                // and nothing is cached.
                if (wsd == new DateTime(1, 1, 1))
                {
                    string wsdstr = IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.GetWarrantyStartDate();
                    wsd = new DateTime(Int32.Parse(wsdstr.Substring(0, 4)), Int32.Parse(wsdstr.Substring(4, 2)), Int32.Parse(wsdstr.Substring(6, 2)));
                }
                return wsd;
            }
        }

        //high contrast
        public Boolean IsSysColorHC()
        {
            // The service reports the high-contrast state as a string, and only the exact value
            // "1" counts as on.
            if (("1") == ServiceInterface.Instance.GetSysColor())
                return true;

            return false;
        }


        internal string getAppPath()
        {
            try
            {
                // A missing key makes OpenSubKey return null and GetValue throw, which sends
                // control to the default path in the catch block. A missing value only returns
                // null and does not throw.
                return (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPSF\\Diags").GetValue("HPSFPath");
            }
            catch 
            {
                string programDir = System.Environment.GetEnvironmentVariable("programfiles");
                // A 64-bit process sees the 64-bit folder in programfiles, so the x86 folder is
                // used instead. A 32-bit process already gets the x86 folder from programfiles.
                if(is64Bit())
                    programDir = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");

                return programDir + "\\MellaDor\\HP Support Framework\\Resources\\HPBatteryCheck";
            }
        }


        /// <summary>
        /// Returns the shared Resources folder under the 32-bit Program Files folder, where
        /// launchSolutionViewer looks for its viewer executable; unlike getAppPath it never reads
        /// the registry.
        /// </summary>
        internal string getBatteryCheckContent()
        {
            try
            {
                string programDir = System.Environment.GetEnvironmentVariable("programfiles");
                if (is64Bit())
                    programDir = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");

                return programDir + "\\MellaDor\\HP Support Framework\\Resources";
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Returns the registered install path, or an empty string when the key is missing;
        /// writeToHPSALogs appends Logs\\ with no separator of its own.
        /// </summary>
        internal string getHPSAPath()
        {
            try
            {
                return (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport").GetValue("Path");
            }
            catch 
            {
                return "";
            }
        }


        /// <summary>
        /// Ends with a backslash so callers can append a file name directly.
        /// </summary>
        internal string getProgDataPath()
        {
            return System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MellaDor\\HP Support Framework\\resources\\batterycheck\\";
        }


        /// <summary>
        /// Because of registry redirection, a 32-bit process is sent to the 32-bit view on its own,
        /// while a 64-bit process has to name Wow6432Node to reach keys written by a 32-bit
        /// installer. The result is inserted right after Software\\ in every vendor key path in
        /// this class.
        /// </summary>
        internal string set64BitPath()
        {
            try
            {
               string OS64BitPath = "";
               if (is64Bit())
                   OS64BitPath = "Wow6432Node\\";

               return OS64BitPath;
            }
            catch
            {
              return "";
            }
        }


        /// <summary>
        /// Tests the process, not the operating system: a 32-bit process on 64-bit Windows gets
        /// false.
        /// </summary>
        private static bool is64Bit()
        {
            return IntPtr.Size == 8;
        }


        internal string getScriptsDir()
        {
            return System.Environment.GetEnvironmentVariable("windir") + "\\help\\oem\\scripts\\";
        }

        
        /// <summary>
        /// Queries two WMI namespaces and returns {SKU, product name}. When several instances come
        /// back the last one wins; when none do, that entry stays empty. Any failure returns two
        /// empty strings. The local pName hides the field of the same name, so the method leaves
        /// the class fields untouched.
        /// </summary>
        internal string[] getProductInfo()
        {
            ManagementScope oMs;
            ObjectQuery oQuery;
            ManagementObjectSearcher oSearcher;
            ManagementObjectCollection oReturnCollection;

            try
            {
                string pNum = "";
                string pName = "";

                // get pNum
                oMs = new ManagementScope("\\\\localhost\\root\\wmi");
                // Only instances whose SystemManufacturer equals that exact string match, so on
                // other hardware the SKU stays empty.
                oQuery = new ObjectQuery("Select * from MS_SystemInformation WHERE SystemManufacturer='MellaDor'");
                oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                oReturnCollection = oSearcher.Get();
                foreach (ManagementObject oReturn in oReturnCollection)
                {
                    pNum = oReturn["SystemSKU"].ToString();
                }
                // get the product Name
                oMs = new ManagementScope("\\\\localhost\\root\\cimv2");
                oQuery = new ObjectQuery("Select * from Win32_ComputerSystemProduct");
                oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                oReturnCollection = oSearcher.Get();
                foreach (ManagementObject oReturn in oReturnCollection)
                {
                    pName = oReturn["Name"].ToString();
                }
                return (new string[] { pNum, pName });
            }
            catch 
            {
                return (new string[] { "" , ""});
            }
        }

        /// <summary>
        /// Runs a WMI query in root\\&lt;nSpace&gt; on the local machine and returns null if
        /// building or running the searcher throws. Callers iterate the result inside their own try
        /// blocks, so a null ends in their own fallback values.
        /// </summary>
        internal ManagementObjectCollection wmiCall(string nSpace, string query)
        {
            try
            {
                ManagementScope oMs = new ManagementScope("\\\\localhost\\root\\" + nSpace);
                ObjectQuery oQuery = new ObjectQuery(query);
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                return oSearcher.Get();
            }
            catch 
            {
                return null ;
            }
        }


        internal void getSysInformation()
        {
            // On a major version below 6 the XP path is used, which reads the SKU from
            // Win32_ComputerSystemProduct instead of the wmi namespace.
            if (isXP())
            {
                getSysInformationXP();
                return;
            }
            
            try
            {
                ManagementObjectCollection col;
                col = wmiCall("wmi", "Select * from MS_SystemInformation");
                // If several instances are returned, the last assignment wins. On failure
                // serialNumber and pNumber are cleared, but pName keeps whatever was assigned
                // before the exception.
                foreach (ManagementObject oReturn in col)
                {
                    pNumber = oReturn["SystemSKU"].ToString();
                    pName = oReturn["SystemProductName"].ToString();
                }
                col = wmiCall("cimv2", "Select * from Win32_BIOS");
                foreach (ManagementObject oReturn in col)
                {
                    serialNumber = oReturn["SerialNumber"].ToString();
                }
            }
            catch
            {
                serialNumber = "";
                pNumber = "";
            }
        }


        internal void getSysInformationXP()
        {
            try
            {
                ManagementObjectCollection col;
                col = wmiCall("cimv2","Select * from Win32_ComputerSystemProduct");
                foreach (ManagementObject oReturn in col)
                {
                    pNumber = (oReturn["SKUNumber"] != null) ? oReturn["SKUNumber"].ToString() : "";
                    // With no SKUNumber, Name is read as "product (sku)". "Model 123 (AB123C)"
                    // gives pNumber "AB123C", with the closing parenthesis dropped, and pName
                    // "Model 123 " with its trailing space. A Name with no "(" makes the pName
                    // Substring receive length -1 and throw, so the catch clears all three fields.
                    if (pNumber == "")
                    {
                        string skuInfo = oReturn["Name"].ToString();
                        string trimSKU = skuInfo.Substring(skuInfo.IndexOf("(") + 1);
                        pNumber = trimSKU.Substring(0, trimSKU.Length - 1);
                        pName = skuInfo.Substring(0, skuInfo.IndexOf("("));
                    }
                    else
                    {
                        pName = oReturn["Name"].ToString();
                    }
                }
                col = wmiCall("cimv2", "Select * from Win32_BIOS");
                foreach (ManagementObject oReturn in col)
                {
                    serialNumber = oReturn["SerialNumber"].ToString();
                }
            }
            catch 
            {
                serialNumber = "";
                pNumber = "";
                pName = "";
            }
        }


        internal bool isXP()
        {
            // Windows XP and earlier report a major version below 6; Vista and later report 6 or
            // more.
            if (System.Environment.OSVersion.Version.Major < 6)
                return true;

            return false;
        }


        /// <summary>
        /// Starts the redirector from the solutions directory with the given context, but only when
        /// the file exists and passes the signature check. If the file is missing or the check
        /// fails, nothing happens and the caller gets no signal. IsPSGRedirectorValid makes the
        /// same test.
        /// </summary>
        internal void LaunchPSGRedirector(string context)
        {
            try
            {
                string psgRedirEx = SupportAssistantCommon.SolutionsDirectory + "PSGRedirector.exe";
                if (System.IO.File.Exists(psgRedirEx) && Validation.VerifyHPSignature(psgRedirEx))
                {
                    System.Diagnostics.Process.Start(psgRedirEx, "NextUrlPlaceHolder " + context);
                }
            }
            catch (Exception)
            {
                return;
            }

        }

        /// <summary>
        /// Starts the main support executable with fixed arguments, after the same existence and
        /// signature check that IsHPSAValid makes.
        /// </summary>
        internal void LaunchHPSFToContact()
        {
            try
            {
                string hpsfExeFilePath = SupportAssistantCommon.MainAppPath + "hpsf.exe";
                if (System.IO.File.Exists(hpsfExeFilePath) && Validation.VerifyHPSignature(hpsfExeFilePath))
                {
                    System.Diagnostics.Process.Start(hpsfExeFilePath, "/L GetAssist /p 61");
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// True only when the executable exists and passes the signature check; an exception during
        /// the check counts as false.
        /// </summary>
        internal bool IsHPSAValid
        {
            get
            {
                try
                {
                    string hpsfExeFilePath = SupportAssistantCommon.MainAppPath + "hpsf.exe";
                    if (System.IO.File.Exists(hpsfExeFilePath) && Validation.VerifyHPSignature(hpsfExeFilePath))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                return false;
            }
        }

        internal bool IsPSGRedirectorValid
        {
            get
            {
                try
                {
                    string psgRedirEx = SupportAssistantCommon.SolutionsDirectory + "PSGRedirector.exe";
                    if (System.IO.File.Exists(psgRedirEx) && Validation.VerifyHPSignature(psgRedirEx))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return false;

            }
        }

        internal string convert(string str)
        {
            // Drops everything from the first "(" and percent-encodes spaces and "#". "Model X #2
            // (ABC)" becomes "Model%20X%20%232%20". Null or empty input gives "".
            if (str != null && !str.Equals(""))
            {
                int index = str.IndexOf("(");
                if (index >= 0)
                {
                    str = str.Substring(0, index);
                }
                str = str.Replace(" ", "%20");
                str = str.Replace("#", "%23");
            }
            else
                str = "";
            return str;
        }


        /// <summary>
        /// Reads each "result" element under the root. Its "r" children are read by position as
        /// test date, device name, supported count, device count, instance, result code and
        /// duration. Its "p" and "v" children become property and variable lists on the same result
        /// object.
        /// </summary>
        internal void loadTestResultsXml(string filename)
        {
            XmlDocument testres = new XmlDocument();
            try
            {
                testres.Load(filename);
                XmlNodeList results = testres.DocumentElement.SelectNodes("result");
                int resultCounter = 0;
                foreach (XmlNode res in results)
                {

                    BCResults result = new BCResults();
                    XmlNodeList nodes = res.SelectNodes("r");
                    // A result is stored only when all seven "r" children exist. XmlNodeList
                    // returns null past its end, and getValue turns that into null. Non-numeric
                    // text in an integer slot throws; this ends the whole load in the catch block
                    // and skips UpdateDynamicValue.
                    if (getValue(nodes[0]) != null && getValue(nodes[1]) != null
                        && getValue(nodes[2]) != null && getValue(nodes[3]) != null
                        && getValue(nodes[4]) != null && getValue(nodes[5]) != null
                        && getValue(nodes[6]) != null)
                    {
                        result.testDate = getValue(nodes[0]);
                        result.deviceName = getValue(nodes[1]);
                        result.devicesSupported = Convert.ToInt32(getValue(nodes[2]));
                        result.deviceCount = Convert.ToInt32(getValue(nodes[3]));
                        result.deviceInstance = Convert.ToInt32(getValue(nodes[4]));
                        result.testResultCode = Convert.ToInt32(getValue(nodes[5]));
                        result.testDuration = getValue(nodes[6]);

                        // resultCounter counts only stored results, so slots follow the file order
                        // of complete results. The array has two slots, so storing a third result
                        // also ends the load in the catch block.
                        bcresults[resultCounter++] = result;
                    }


                    //property nodes
                    XmlNodeList batteryProperties = res.SelectNodes("p");
                    // updateProperties runs once, after all values are added, and only when at
                    // least one "p" node exists; the "v" block below follows the same pattern.
                    if (batteryProperties.Count != 0)
                    {
                        foreach (XmlNode prop in batteryProperties)
                        {
                            if (getValue(prop) != null)
                                result.debugProperties.Add(getValue(prop));
                        }
                        result.updateProperties();
                    }

                    //variable nodes
                    XmlNodeList variables = res.SelectNodes("v");
                    if (variables.Count != 0)
                    {
                        foreach (XmlNode variable in variables)
                        {
                            if (getValue(variable) != null)
                                result.testVariables.Add(getValue(variable));
                        }
                        result.updateTestVariables();
                    }
                }
                // Reached only after every result was read without an exception.
                UpdateDynamicValue();
                
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("csSettings::loadTestResultsXml: Error: " + e.Message, DebugLog.IndentType.None);
                }
                return;
            }
        }

        //update Dynamic value with battery status for CSA
        private void UpdateDynamicValue()
        {
            // Replaces the Batteries entry in the comma-separated Dynamic value under the Devices
            // key with data for the stored results. The key is opened for writing, so a process
            // that cannot write to HKLM fails here and the catch only logs. When the key is
            // missing, nothing is written.
            try
            {
                if (bcresults.Length > 0)
                {
                    RegistryKey regDevice = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\Devices", true);
                    if (regDevice != null)
                    {
                        string strDynamic = (string)regDevice.GetValue("Dynamic");
                        if (!string.IsNullOrEmpty(strDynamic))
                        {
                            if (strDynamic.IndexOf("Batteries") > -1)
                            {
                                // Removal example: in "A=1,Batteries=x,B=2" the entry starts at
                                // index 4, preindex is 3 (the comma before it), sufindex is 3 + 11
                                // = 14, and Remove(3, 12) deletes ",Batteries=x", leaving
                                // "A=1,B=2". With the entry first, preindex is 0 and its trailing
                                // comma goes instead. With the entry last, no comma follows and
                                // the rest of the string is used.
                                int index = strDynamic.IndexOf("Batteries");
                                string prefix = strDynamic.Substring(0, index);
                                string suffix = strDynamic.Substring(index);
                                int preindex = prefix.LastIndexOf(',') > 0 ? prefix.LastIndexOf(',') : 0;
                                int sufindex = preindex + (suffix.IndexOf(',') > -1 ? suffix.IndexOf(',') : suffix.Length);

                                strDynamic = strDynamic.Remove(preindex, (sufindex - preindex + 1) > strDynamic.Length ? strDynamic.Length : (sufindex - preindex + 1));
                            }
                            // A trailing comma is added only when something is left. A value that
                            // held only the Batteries entry becomes empty, so no leading comma is
                            // written.
                            strDynamic = string.IsNullOrEmpty(strDynamic) ? "" : strDynamic + ",";
                        }
                        string strBattery = "Batteries={\"Batteries\": [";
                        // Fields inside each battery object are joined with "^" rather than
                        // commas, so the entry's own separators are not commas and the removal
                        // step can find its end at the next comma; {{ and }} are escaped braces
                        // for string.Format.
                        string strBat = "{{\"BatterySerialNumber\":\"{0}\"^\"Instance\": {1}^\"Charge\": {2}^\"Temperature\": {3}^\"Age\": {4}^\"CycleCount\": \"{5}/{6}\"^\"ChargeCapacity\": {7}}}";
                        int charge = 0;
                        int charge2 = 0;

                        //get battery percentage
                        charge = (short)(SystemInformation.PowerStatus.BatteryLifePercent * 100);
                        charge2 = (short)(SystemInformation.PowerStatus.BatteryLifePercent * 100);
                        // Per-battery WMI charge replaces the overall figure only when both slots
                        // are filled. A battery named "Primary" (any case) sets the first value
                        // and any other name sets the second, so with more than two instances the
                        // last non-primary one wins. A WMI failure is logged and the overall
                        // figures stay.
                        if (bcresults.Length > 1 && bcresults[0] != null && bcresults[1] != null)
                        {
                            try
                            {
                                ManagementObjectCollection col;
                                col = wmiCall("cimv2", "Select * from Win32_Battery");
                                foreach (ManagementObject oReturn in col)
                                {
                                    if (string.Compare(oReturn["Name"].ToString(), "Primary", true) == 0)
                                    {
                                        charge = Int16.Parse(oReturn["EstimatedChargeRemaining"].ToString());
                                    }
                                    else
                                    {
                                        charge2 = Int16.Parse(oReturn["EstimatedChargeRemaining"].ToString());
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                if (DebugLog.IsDebug)
                                {
                                    DebugLog.LogDebugMessage("csSettings::UpdateDynamicValue: get battery percentage Error: " + e.Message, DebugLog.IndentType.None);
                                }
                            }
                        }
                        
                        //primary
                        if (bcresults[0] != null)
                        {
                             // Age comes from getBatteryAge, so -1 marks an unknown or too-old
                             // manufacture date; the cycle field is written as used/design, such
                             // as "120/300".
                             strBattery += string.Format(strBat,
                                        bcresults[0].serialNumber,
                                        bcresults[0].deviceInstance,
                                        charge,
                                        bcresults[0].temperature,
                                        getBatteryAge(bcresults[0]),
                                        bcresults[0].cycleCount,
                                        bcresults[0].DesignCycleCount,
                                        bcresults[0].chargeCapacity);
                        }

                        //rear
                        if (bcresults[1] != null)
                        {
                            // The "^" between objects takes the place of the array comma.
                            strBattery += "^";
                            strBattery += string.Format(strBat,
                                        bcresults[1].serialNumber,
                                        bcresults[1].deviceInstance,
                                        charge2,
                                        bcresults[1].temperature,
                                        getBatteryAge(bcresults[1]),
                                        bcresults[1].cycleCount,
                                        bcresults[1].DesignCycleCount,
                                        bcresults[1].chargeCapacity);
                        }
                        // SupportedCount comes from the first slot only and is 0 when that slot is
                        // empty.
                        strBattery += "]^\"SupportedCount\":" + (bcresults[0] == null ? 0 : bcresults[0].systemBatterySupport).ToString() + "}";

                        
                        strDynamic += strBattery;

                        regDevice.SetValue("Dynamic", strDynamic);
                        regDevice.Close();
                    }
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("csSettings::UpdateDynamicValue: Error: " + e.Message, DebugLog.IndentType.None);
                }
            }
        }

        private string getValue(XmlAttribute att)
        {
            if (att != null)
                return att.Value;

            return null;
        }


        /// <summary>
        /// Null-safe readers: a missing attribute or node gives null instead of an exception, which
        /// loadTestResultsXml relies on to detect incomplete results.
        /// </summary>
        private string getValue(XmlNode node)
        {
            if (node != null)
                return node.InnerText;

            return null;
        }


        /// <summary>
        /// Copies a result into the reporting type, with numbers as strings and status and result
        /// code in hexadecimal without prefix (0x41 becomes "41"). The serial is read as
        /// "&lt;id&gt; &lt;date&gt;" and split at its first space: "AB12 2014/03/05" gives SatId
        /// "AB12" and ManufactureDate "2014/03/05". A serial with no space makes the SatId
        /// Substring throw; that, a null serial or any other failure returns null.
        /// </summary>
        internal BatteryData getBatteryDataObject(BCResults res)
        {
            try
            {
                BatteryData dataObj = new BatteryData();

                dataObj.BatteryACPower = res.acPowerOn;
                dataObj.BatteryManufactureName = res.manufacturerName;
                dataObj.BatterySupportedCount = res.systemBatterySupport.ToString();
                dataObj.CellVoltage1 = res.cellVoltage1;
                dataObj.CellVoltage2 = res.cellVoltage2;
                dataObj.CellVoltage3 = res.cellVoltage3;
                dataObj.CellVoltage4 = res.cellVoltage4;
                dataObj.CTNumber = res.batteryCTNumber;
                dataObj.Current = res.current.ToString();
                dataObj.CycleCount = res.cycleCount.ToString();
                dataObj.DesignCapacity = res.designCapacity;
                dataObj.DesignVoltage = res.designVoltage;
                dataObj.FullChargeCapicity = res.fullChargeCapacity;
                dataObj.Instance = res.deviceInstance.ToString();
                dataObj.InWarranty = inWarranty(res).ToString();
                if (res.serialNumber.Equals("")) 
                {
                    dataObj.ManufactureDate = "NA";
                } else 
                {
                    dataObj.ManufactureDate = res.serialNumber.Substring(res.serialNumber.IndexOf(" ") + 1);
                }
                dataObj.MaxError = res.maxError;
                dataObj.RemainingCapacity = res.remainingCapacity;
                if (res.serialNumber.Equals(""))
                {
                    dataObj.SatId = "NA";
                } 
                else 
                {
                    dataObj.SatId = res.serialNumber.Substring(0, res.serialNumber.IndexOf(" "));
                }
                dataObj.SerialNumber = res.serialNumber;
                dataObj.Status = res.batteryStatus.ToString("X");
                dataObj.StorageCapacity = res.chargeCapacity.ToString();
                dataObj.SubTable = res.deviceInstance.ToString();
                dataObj.Temperature = res.temperature;
                dataObj.TerminalVoltage = res.voltage;
                dataObj.TestResult = res.testResultCode.ToString("X");
                return dataObj;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same field mapping as getBatteryDataObject, here into the internal type that
        /// logOnly hands to logging. A change to one mapping needs the same change in the other.
        /// </summary>
        internal internalBatteryData getInternalBatteryDataObject(BCResults res)
        {
            try
            {
                internalBatteryData dataObj = new internalBatteryData();

                dataObj.BatteryACPower = res.acPowerOn;
                dataObj.BatteryManufactureName = res.manufacturerName;
                dataObj.BatterySupportedCount = res.systemBatterySupport.ToString();
                dataObj.CellVoltage1 = res.cellVoltage1;
                dataObj.CellVoltage2 = res.cellVoltage2;
                dataObj.CellVoltage3 = res.cellVoltage3;
                dataObj.CellVoltage4 = res.cellVoltage4;
                dataObj.CTNumber = res.batteryCTNumber;
                dataObj.Current = res.current.ToString();
                dataObj.CycleCount = res.cycleCount.ToString();
                dataObj.DesignCapacity = res.designCapacity;
                dataObj.DesignVoltage = res.designVoltage;
                dataObj.FullChargeCapicity = res.fullChargeCapacity;
                dataObj.Instance = res.deviceInstance.ToString();
                dataObj.InWarranty = inWarranty(res).ToString();
                if (res.serialNumber.Equals(""))
                {
                    dataObj.ManufactureDate = "NA";
                }
                else
                {
                    dataObj.ManufactureDate = res.serialNumber.Substring(res.serialNumber.IndexOf(" ") + 1);
                }
                dataObj.MaxError = res.maxError;
                dataObj.RemainingCapacity = res.remainingCapacity;
                if (res.serialNumber.Equals(""))
                {
                    dataObj.SatId = "NA";
                }
                else
                {
                    dataObj.SatId = res.serialNumber.Substring(0, res.serialNumber.IndexOf(" "));
                }
                dataObj.SerialNumber = res.serialNumber;
                dataObj.Status = res.batteryStatus.ToString("X");
                dataObj.StorageCapacity = res.chargeCapacity.ToString();
                dataObj.SubTable = res.deviceInstance.ToString();
                dataObj.Temperature = res.temperature;
                dataObj.TerminalVoltage = res.voltage;
                dataObj.TestResult = res.testResultCode.ToString("X");
                return dataObj;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the feedback tool in consumer mode; there is no try block, so failures reach the
        /// caller.
        /// </summary>
        public void launchFeedback()
        {
            IXVEVO.SupportFramework.CustomerFeedback cfObj = new IXVEVO.SupportFramework.CustomerFeedback();
            cfObj.LaunchCustomerFeedback(IXVEVO.SupportFramework.CFLaunchFlag.CF_CONSUMER);
        }
        
        /// <summary>
        /// Adds the current UI language as a subfolder of path and starts the viewer from
        /// getBatteryCheckContent hidden. Topic "T1", path "C:\\Help" and language "fr-FR" give the
        /// arguments T1 "C:\\Help\\fr-FR". The viewer runs only if it exists and passes the
        /// signature check, and every exception is swallowed.
        /// </summary>
        internal void launchSolutionViewer(string topicID, string path)
        {
            try
            {
                string str = getAslLanguage();
                path = path + "\\" + str;
                if (System.IO.File.Exists(getBatteryCheckContent() + "\\HPSFViewer.exe") && Validation.VerifyHPSignature(getBatteryCheckContent() + "\\HPSFViewer.exe"))
                {
                    System.Diagnostics.Process processViewer = new System.Diagnostics.Process();
                    System.Diagnostics.ProcessStartInfo procStart = new System.Diagnostics.ProcessStartInfo
                    {
                        //launch hpsfviewer
                        FileName = getBatteryCheckContent() + "\\HPSFViewer.exe",
                        Arguments = topicID + " " + "\"" + path + "\"",
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                    };
                    processViewer.StartInfo = procStart;
                    processViewer.Start();
                }
            }
            catch { }
        }
       
        /// <summary>
        /// Checks the x86 Program Files folder first and then the native one; the result is true if
        /// the executable is in either.
        /// </summary>
        internal static bool isCFAvailable()
        {  
            try {
                string strCFPath = @"\MellaDor\HP Customer Feedback\HPCF.exe";
                string programDirX86 = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                string programDir = System.Environment.GetEnvironmentVariable("ProgramFiles");

                if (System.IO.File.Exists(programDirX86 + strCFPath))
                {
                    return true;
                }
                else if (System.IO.File.Exists(programDir + strCFPath))
                {
                    return true;
                }

                return false;
            } catch {
                return false;
            }        
        }

        /// <summary>
        /// The x86 folder is checked only from a 64-bit process, since a 32-bit process already
        /// gets it as ProgramFiles. launchPowerAssistant uses the same order to pick which copy to
        /// start.
        /// </summary>
        internal static bool isPowerAssistantAvailable()
        {
            string programDir = System.Environment.GetEnvironmentVariable("ProgramFiles");
            string programDirX86 = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            string appPath = @"\MellaDor\HP Power Assistant\HPPA_Main.exe";

            if (System.IO.File.Exists(programDir + appPath) || (is64Bit() && System.IO.File.Exists(programDirX86 + appPath)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns silently when neither location holds the executable, and swallows start
        /// failures.
        /// </summary>
        internal static void launchPowerAssistant()
        {
            string programDir = System.Environment.GetEnvironmentVariable("ProgramFiles");
            string programDirX86 = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            string appPath = @"\MellaDor\HP Power Assistant\HPPA_Main.exe";

            if (System.IO.File.Exists(programDir + appPath))
            {
                appPath = programDir + appPath;
            }
            else if (is64Bit() && System.IO.File.Exists(programDirX86 + appPath))
            {
                appPath = programDirX86 + appPath;
            }else{
                return;
            }

            try {
                System.Diagnostics.Process powerAssProcess = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo procStart = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = appPath
                };
                powerAssProcess.StartInfo = procStart;

                powerAssProcess.Start();
            } catch {
            }
        }



        /// <summary>
        /// Calls getSysInformation, then builds a date from the BIOS serial: the fourth character
        /// is a year digit added to 2010, and the fifth and sixth give a week from 1 to 52. The day
        /// of year is week times 7 minus 3, split into 30-day months. Digit 5 and week 20 give
        /// 2015, day 137, month 137 / 30 + 1 = 5 and day 137 % 30 = 17. A missing serial, a week
        /// out of range or a parse failure gives the year-1 date.
        /// </summary>
        internal DateTime getSystemManufactureDate()
        {
            try
            {
                getSysInformation();
                string serialNum = serialNumber;
                CultureInfo cultureInfo = new CultureInfo("en-US");
                if (serialNum == "" || serialNum == null)
                {
                    return new DateTime(1, 1, 1, cultureInfo.Calendar);
                }

                int years = 1;
                int weeks = 1;
                int daysOfYear = 1;
                int month = 1;
                int day = 1;

                // Convert.ToUInt16 throws on non-digits, and a serial shorter than six characters
                // makes Substring throw; both end in the catch block with the year-1 date.
                years = Convert.ToUInt16(serialNum.Substring(3, 1));
                years = years + 2010;
                weeks = Convert.ToUInt16(serialNum.Substring(4, 2));

                if (weeks < 1 || weeks > 52)
                {
                    return new DateTime(1, 1, 1, cultureInfo.Calendar);

                }

                daysOfYear = (weeks) * (7) - (3); //to be exact 4

                if (daysOfYear < 1)
                {
                    daysOfYear = 1;
                }

                if (daysOfYear > 365)
                {

                    daysOfYear = 365;
                }
                month = ((daysOfYear) / 30) + 1;
                day = ((daysOfYear) % 30);
                // A multiple of 30 leaves remainder 0: week 9 gives day 63, month 3 and day 3, but
                // day 60 would give day 0, which is raised to 1.
                if (day < 1)
                {
                    day = 1;
                }




                // Caps February at 28 days so that new DateTime cannot throw for that month.
                if (month == 2 && day > 28)
                {
                    day = 28;
                }
                // Week 52 gives day 361, month 13 and day 1, which becomes 31 December.
                if (month == 13)
                {
                    month = 12;
                    day = 31;
                }
                DateTime tempDate = new DateTime(years, month, day);
                // The serial has only one year digit, so a date in the future is moved to the
                // previous decade: digit 9 read before the year 2019 gives 2019, which becomes
                // 2009.
                if (tempDate > DateTime.Now)
                {
                    tempDate = new DateTime(years - 10, month, day);

                }
                return tempDate;
            }
            catch
            {
                CultureInfo enUS = new CultureInfo("en-US");
                return new DateTime(1, 1, 1, enUS.Calendar);
            }
        }

        /// <summary>
        /// Takes the text after the first space of the battery serial. It is parsed as yyyy/MM/dd
        /// when the first slash is at index 4, or as MM/dd/yyyy when it is at index 2; any other
        /// shape gives the year-1 date. A serial without a space is parsed whole. A null serial or
        /// a failed parse returns the year-1 date through the catch.
        /// </summary>
        internal DateTime getBatteryManufactureDate(BCResults res)
        {
            try
            {
                CultureInfo enUS = new CultureInfo("en-US");
                IFormatProvider culture = new CultureInfo("en-US", true);
                DateTime retDate;
                string strDate = res.serialNumber.Substring(res.serialNumber.IndexOf(" ") + 1);
                
                if (strDate.IndexOf("/") == 4)
                    retDate = DateTime.ParseExact(strDate, "yyyy/MM/dd", culture);
                else if(strDate.IndexOf("/") == 2)
                    retDate = DateTime.ParseExact(strDate, "MM/dd/yyyy", culture);
                else
                    retDate = new DateTime(1, 1, 1, enUS.Calendar);

                // A date more than three years before now also becomes the year-1 date, so
                // getBatteryAge, canBeSpare and inWarranty treat an old battery the same as one
                // with no readable date.
                if (retDate != new DateTime(1, 1, 1, enUS.Calendar))
                {
                    if (retDate < DateTime.Now.AddYears(-3))
                        retDate = new DateTime(1, 1, 1, enUS.Calendar);
                }

                return retDate;
            }
            catch
            {
                CultureInfo enUS = new CultureInfo("en-US");
                return new DateTime(1, 1, 1, enUS.Calendar);
            }
        }


        //Returns time difference in days from battery manufacture date
        internal int getBatteryAge(BCResults res)
        {
            // Unlike GetBatteryAge, this counts days from the manufacture date itself, with no
            // 180-day offset and no floor, and returns -1 for an unknown or too-old date;
            // UpdateDynamicValue writes this value as Age.
            CultureInfo enUS = new CultureInfo("en-US");
            DateTime enDate = getBatteryManufactureDate(res);

            if (enDate.CompareTo(new DateTime(1, 1, 1, enUS.Calendar)) == 0)
            {
                return -1;
            }

            // Convert.ToDateTime with a DateTime argument returns the same value, so the culture
            // has no effect here.
            DateTime enTestDate = Convert.ToDateTime(DateTime.Now, new CultureInfo("en-US"));
            return enTestDate.Subtract(enDate).Days ; 
        }


        /// <summary>
        /// True only when the manufacture date is known and at most 730 days old, the cycle count
        /// is at most 50 and the charge capacity is above 80. A battery made 400 days ago with 30
        /// cycles and capacity 92 qualifies; the same battery at 51 cycles does not.
        /// </summary>
        internal bool canBeSpare(BCResults res)
        {
            CultureInfo enUS = new CultureInfo("en-US");
            DateTime enDate = getBatteryManufactureDate(res);
            DateTime enTestDate = Convert.ToDateTime(DateTime.Now, new CultureInfo("en-US"));

            if (enDate.CompareTo(new DateTime(1, 1, 1, enUS.Calendar)) == 0)
            {
                return false;
            }
            else if (enTestDate.AddDays(-730).CompareTo(enDate) <= 0 && res.cycleCount <= 50 && res.chargeCapacity > 80)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Maps the warranty type to months. Unlike GetBatteryWarranty, type 8 has no case here and
        /// gets the 12-month default like any other unlisted value.
        /// </summary>
        internal int getWarrantyTypeLengthMonths(BCResults res)
        {
            try
            {
                int warrantyIDType = res.warrantyType;
                int warrantyRef = 0;

                switch (warrantyIDType)
                {
                    case 0://6 months
                        warrantyRef = 6;
                        break;
                    case 1://1 year
                        warrantyRef = 12;
                        break;
                    case 2://2 years
                        warrantyRef = 24;
                        break;
                    case 3://Long life, is 36 months
                        warrantyRef = 36;
                        break;
                    default://Defaults to 12 months
                        warrantyRef = 12;
                        break;
                }
                return warrantyRef;
            }
            catch
            {
                return 12;
            }
        }


        /// <summary>
        /// Decides the verdict from three day counts: the battery warranty length from
        /// GetBatteryWarranty, the battery age from GetBatteryAge (which already takes off 180
        /// days) and the system age from GetSystemAge. When both dates are known, the later of the
        /// battery and system dates decides which age is compared. Otherwise the system age is used
        /// if the system date is known, then the battery age. The test is strict, so a warranty
        /// equal to the age counts as expired, and any exception gives false.
        /// </summary>
        internal bool inWarranty(BCResults res)
        {
            try
            {
                CultureInfo enUS = new CultureInfo("en-US");


                IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.GetWarrantyDate(IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyCategory.HPSFBC_APP);
                DateTime batteryDate = getBatteryManufactureDate(res);
                DateTime systemDate = getSystemManufactureDate();

                int batteryWarranty = GetBatteryWarranty(res);
                int batteryAge = GetBatteryAge(res);
                int systemAge = GetSystemAge();

                // systemAge 36135 means invalid (date is not available)
                if (batteryDate != new DateTime(1, 1, 1, enUS.Calendar) && systemDate != new DateTime(1, 1, 1, enUS.Calendar) && batteryWarranty != 0 && batteryAge != 36135 && systemAge != 36135)
                {
                    if (batteryDate > systemDate)
                    {
                        if (batteryWarranty > batteryAge)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (batteryWarranty > systemAge)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (systemDate != new DateTime(1, 1, 1, enUS.Calendar) && systemAge != 36135)
                {
                    if (batteryWarranty > systemAge)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (batteryDate != new DateTime(1, 1, 1, enUS.Calendar) && batteryWarranty != 0)
                {
                    if (batteryWarranty > batteryAge)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Warranty length in days: type 0 gives 183; types 1, 2 and 3 give 365, 730 and 1095; type
        /// 8 counts as type 3. Any other type gives 0, which inWarranty reads as having no
        /// battery-based warranty.
        /// </summary>
        internal int GetBatteryWarranty(BCResults res)
        {
            try
            {
                int warrantyIDType = res.warrantyType;

                if (warrantyIDType != 0 && warrantyIDType != 1 && warrantyIDType != 2 && warrantyIDType != 3 && warrantyIDType != 8)
                {
                    //There is no matching warranty ID so check against the system date.
                    return 0;
                }
                else
                {
                    if (warrantyIDType == 0)
                    { //Six month warranty ID
                        return 183;
                    }
                    else
                    {
                        if (warrantyIDType == 8)
                        {
                            warrantyIDType = 3;
                        }
                        //other warranty ID
                        return (warrantyIDType * 365);
                    }
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Days from the warranty library's reference date to the end date in the entitlement file.
        /// The result is negative once the end date has passed, and 365 is returned when no end
        /// date is found or any call throws.
        /// </summary>
        internal int GetSystemWarranty()
        {
            try
            {
                DateTime todayDate = IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.GetWarrantyDate(IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyCategory.HPSFBC_APP);
                DateTime endDate = GetSystemWarrantyEndDate();

                // The year-1 date from GetSystemWarrantyEndDate means no end date was found, which
                // falls through to 365.
                if (endDate > new DateTime(1, 1, 1))
                {

                    TimeSpan diff = endDate.Subtract(todayDate);
                    return diff.Days;
                }

                return 365;
            }
            catch
            {
                return 365;
            }
		}

        /// <summary>
        /// Reads the overall end date from the cached entitlement file under local app data and
        /// uses only its first ten characters as year, month and day. A missing file, a missing
        /// node or malformed text gives the year-1 date.
        /// </summary>
        internal DateTime GetSystemWarrantyEndDate()
        {
            try
            {
                string fileStr = System.Environment.GetEnvironmentVariable("localappdata") + "\\MellaDor\\Hp Support Framework\\Warranty\\entitlement.xml";
                if (System.IO.File.Exists(fileStr))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileStr);

                    string docDate = doc.SelectSingleNode("/EsReply/CombinedUnitEntitlement/OverallWarrantyEndDate").InnerText;//2009-06-01T00:00:00

                    int yr = Convert.ToInt32(docDate.Substring(0, 4));
                    int mo = Convert.ToInt32(docDate.Substring(5, 2));
                    int da = Convert.ToInt32(docDate.Substring(8, 2));

                    return new DateTime(yr, mo, da);
                }
                return new DateTime(1, 1, 1);
            }
            catch
            {
                return new DateTime(1, 1, 1);
            }
        }


        internal DateTime getBornOnDate()
        {//Gets the installed OS date
            // Three sources are tried in order, and each must lie within the last five years and
            // not in the future: the Born_On_Date registry value as yyyyMMdd, then the warranty
            // library's date, then the system manufacture date plus 90 days. The last source is
            // returned without the range check, so a year-1 date from getSystemManufactureDate
            // comes out 90 days after year 1, and GetSystemAge turns that into a very large age.
            int y = 1, m = 1, d = 1;
            DateTime date1;

            try
            {
                CultureInfo enUS = new CultureInfo("en-US");
                RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPSF\\Warranty\\");
                if (regKey == null || regKey.GetValue("Born_On_Date", null) == null)
                {
                    regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPSF\\Warranty\\");
                }
                if (regKey != null && regKey.GetValue("Born_On_Date", null) != null)
                {
                    string value = (string)regKey.GetValue("Born_On_Date", null);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // "20140305" gives 2014, 03 and 05. Non-digits make Convert.ToUInt16 throw
                        // and a value shorter than eight characters makes Substring throw; either
                        // way control leaves through the catch with the year-1 date, and the later
                        // sources are not tried.
                        y = Convert.ToUInt16(value.Substring(0, 4));
                        m = Convert.ToUInt16(value.Substring(4, 2));
                        d = Convert.ToUInt16(value.Substring(6, 2));
                        date1 = new DateTime(y, m, d);
                        if (date1.CompareTo(new DateTime(1, 1, 1, enUS.Calendar)) > 0)
                        {
                            if ((date1 > DateTime.Now.AddYears(-5)) && (date1 <= DateTime.Now))
                            {
                                return date1;
                            }
                        }
                    }
                }

                // Reached when the registry value is missing, empty or out of range; the library
                // date gets the same five-year window.
                DateTime date = IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.GetWarrantyDate(IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyCategory.HPSFBC_APP);

                if (date.CompareTo(new DateTime(1, 1, 1, enUS.Calendar)) > 0)
                {
                    if ((date > DateTime.Now.AddYears(-5)) && (date <= DateTime.Now))
                    {
                        return date;
                    }
                }

                // Target Date on the base of Manufacturing date
                //If user install or reinstall the OS then SupportFramework get the current date that is wrong.
                //In theory this user can be exploited for example to get warranty id with 0 days (if they install or reinstall OS after warranty expired).
                //For this need to calculate the date when operating system was installed according to the manufacturing date, rather than the current date.
                DateTime systemDate = getSystemManufactureDate().AddDays(90);
                return systemDate;

            }
            catch
            {
                return new DateTime(1, 1, 1);
            }
        }

        /// <summary>
        /// Days since the manufacture date plus 180, floored at 0: a battery made 100 days ago
        /// gives 0 and one made 400 days ago gives 220. An unknown manufacture date (year 1) gives
        /// hundreds of thousands of days, not 36135, which only an exception produces.
        /// </summary>
        internal int GetBatteryAge(BCResults res)
        {
            try
            {
                DateTime d1 = Convert.ToDateTime(DateTime.Now, new CultureInfo("en-US"));
                DateTime d2 = getBatteryManufactureDate(res);
                DateTime d3 = d2.AddDays(180);
                TimeSpan diff = d1.Subtract(d3);

                if (diff.Days < 0)
                {
                    return 0;
                }

                return diff.Days;
            }
            catch
            {
                return 36135;
            }
        }

        /// <summary>
        /// Days since getBornOnDate, floored at 0; 36135 comes only from an exception, the value
        /// inWarranty tests for.
        /// </summary>
        internal int GetSystemAge()
        {
            try
            {
                DateTime d1 = Convert.ToDateTime(DateTime.Now, new CultureInfo("en-US"));
                DateTime d2 = getBornOnDate();
                TimeSpan diff = d1.Subtract(d2);

                if (diff.Days < 0)
                {
                    return 0;
                }

                return diff.Days;
            }
            catch
            {
                return 36135;
            }
        }


        /// <summary>
        /// True when the UI language starts with ar or he in lower case; any failure, including a
        /// null language, counts as left-to-right.
        /// </summary>
        internal bool isBidirectionalLanguage()
        {
            try
            {
                string str = getAslLanguage().ToLower();
                if (str.StartsWith("ar") || str.StartsWith("he"))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up &lt;language&gt;/&lt;key&gt; under the root of the localization document that
        /// setTranslationFiles stores in the application properties, then falls back to
        /// en-US/&lt;key&gt;; for example fr-FR/strMsgCalibrate, then en-US/strMsgCalibrate.
        /// setTranslationFiles must run first. If neither node exists or the property is unset, the
        /// exception is caught and an empty string is returned.
        /// </summary>
        internal string getResourceTranslation(string strKey)
        {
            try
            {               
                XmlDocument xDoc = (XmlDocument)Application.Current.Properties["PRITEVEL_Loc"];

                XmlNode n = xDoc.DocumentElement.SelectSingleNode(getAslLanguage() + "/" + strKey);
                if (n == null)
                {//default
                    n = xDoc.DocumentElement.SelectSingleNode("en-US/" + strKey);
                }
                return n.InnerText;
            }
            catch
            {
                return "";
            }
        }
        
        /// <summary>
        /// Points the App_Trans data provider at the current language's branch and stores the
        /// provider's whole document, so getResourceTranslation can pick language nodes itself.
        /// There is no try block, so a missing resource throws to the caller.
        /// </summary>
        internal void setTranslationFiles()
        {
            XmlDataProvider xmlProvider = App.Current.FindResource("App_Trans") as XmlDataProvider;
            xmlProvider.XPath = "PRITEVEL_LOCALIZE/" + getAslLanguage();
            Application.Current.Properties["PRITEVEL_Loc"] = xmlProvider.Document;
        }

        /// <summary>
        /// Order of precedence: the test_lang registry value unless it reads "false" in any case;
        /// then the LightHouseLang application property unless it is exactly "false"; then the
        /// framework UI language when the Lang registry value is set; finally the thread's UI
        /// language. An exception in the later steps gives en-US. A missing LightHouseLang property
        /// yields null, which is not "false" and so is returned as is.
        /// </summary>
        internal string getAslLanguage()
        {
            // getTestModeLanguage is read twice. Its default "False" makes this test fail when no
            // override is set.
            if (getTestModeLanguage().ToLower() != "false")
            {
                return getTestModeLanguage();
            }
            
            try
            {
                string lighthouseLanguage = (string)App.Current.Properties["LightHouseLang"];
                
                if (lighthouseLanguage != "false")
                {
                    return lighthouseLanguage;
                }

                if (TestExistanceLangRegistryKeyValue())
                {
                    return SupportAssistantCommon.UILanguage;
                }

                return SupportAssistantCommon.UILanguageFromThread;
            }
            catch
            {
                return "en-US";
            }
        }


        /// <summary>
        /// Reads the Nation value from the system account's Geo settings under HKEY_USERS and maps
        /// that numeric location ID to a two-letter region code. Any ID not listed, including the
        /// empty default, gives WW. There is no try block, so a missing Geo key makes OpenSubKey
        /// return null and the call throws to the caller.
        /// </summary>
        internal string GetOOBECountryCode()
        {
            string nationCode = Microsoft.Win32.Registry.Users.OpenSubKey("S-1-5-18\\Control Panel\\International\\Geo").GetValue("Nation", "").ToString();
            switch (nationCode)
            {
                case "3":
                    return "AF";
                case "6":
                    return "AL";
                case "8":
                    return "AD";
                case "9":
                    return "AO";
                case "10":
                    return "AS";
                case "10028789":
                    return "AX";
                case "4":
                    return "DZ";
                case "15":
                    return "AI";
                case "2":
                    return "AG";
                case "11":
                    return "AR";
                case "7":
                    return "AM";
                case "1":
                    return "AW";
                case "12":
                    return "AU";
                case "14":
                    return "AT";
                case "5":
                    return "AZ";
                case "19":
                    return "BW";
                case "22":
                    return "BS";
                case "17":
                    return "BH";
                case "23":
                    return "BD";
                case "18":
                    return "BB";
                case "28":
                    return "BJ";
                case "29":
                    return "BY";
                case "21":
                    return "BE";
                case "24":
                    return "BZ";
                case "20":
                    return "BM";
                case "26":
                    return "BO";
                case "27":
                    return "MM";
                case "25":
                    return "BA";
                case "32":
                    return "BR";
                case "34":
                    return "BT";
                case "35":
                    return "BG";
                case "37":
                    return "BN";
                case "38":
                    return "BI";
                case "40":
                    return "KH";
                case "39":
                    return "CA";
                case "41":
                    return "TD";
                case "43":
                    return "CG";
                case "44":
                    return "CD";
                case "47":
                    return "KY";
                case "46":
                    return "CL";
                case "45":
                    return "CN";
                case "49":
                    return "CM";
                case "50":
                    return "KM";
                case "135":
                    return "CX";
                case "48":
                    return "CC";
                case "51":
                    return "CO";
                case "58":
                    return "CK";
                case "54":
                    return "CR";
                case "55":
                    return "CF";
                case "56":
                    return "CU";
                case "57":
                    return "CV";
                case "108":
                    return "HR";
                case "59":
                    return "CY";
                case "75":
                    return "CZ";
                case "61":
                    return "DK";
                case "62":
                    return "DJ";
                case "63":
                    return "DM";
                case "65":
                    return "DO";
                case "66":
                    return "EC";
                case "67":
                    return "EG";
                case "69":
                    return "GQ";
                case "71":
                    return "ER";
                case "72":
                    return "SV";
                case "73":
                    return "ET";
                case "70":
                    return "EE";
                case "78":
                    return "FJ";
                case "77":
                    return "FI";
                case "80":
                    return "FM";
                case "81":
                    return "FO";
                case "84":
                    return "FR";
                case "76":
                    return "GF";
                case "86":
                    return "GM";
                case "87":
                    return "GA";
                case "88":
                    return "GE";
                case "94":
                    return "DE";
                case "89":
                    return "GH";
                case "98":
                    return "GR";
                case "90":
                    return "GI";
                case "91":
                    return "GD";
                case "93":
                    return "GL";
                case "96":
                    return "GP";
                case "99":
                    return "GT";
                case "100":
                    return "GN";
                case "101":
                    return "GY";
                case "103":
                    return "HT";
                case "106":
                    return "HN";
                case "104":
                    return "HK";
                case "109":
                    return "HU";
                case "110":
                    return "IS";
                case "113":
                    return "IN";
                case "114":
                    return "IO";
                case "111":
                    return "ID";
                case "116":
                    return "IR";
                case "119":
                    return "CI";
                case "121":
                    return "IQ";
                case "68":
                    return "IE";
                case "117":
                    return "IL";
                case "118":
                    return "IT";
                case "124":
                    return "JM";
                case "122":
                    return "JP";
                case "126":
                    return "JO";
                case "137":
                    return "KZ";
                case "129":
                    return "KE";
                case "131":
                    return "KP";
                case "133":
                    return "KI";
                case "134":
                    return "KR";
                case "136":
                    return "KW";
                case "130":
                    return "KG";
                case "138":
                    return "LA";
                case "140":
                    return "LV";
                case "139":
                    return "LB";
                case "141":
                    return "LT";
                case "142":
                    return "LR";
                case "145":
                    return "LI";
                case "146":
                    return "LS";
                case "147":
                    return "LU";
                case "148":
                    return "LY";
                case "151":
                    return "MO";
                case "149":
                    return "MG";
                case "167":
                    return "MY";
                case "160":
                    return "MU";
                case "165":
                    return "MV";
                case "166":
                    return "MX";
                case "152":
                    return "MD";
                case "156":
                    return "MW";
                case "158":
                    return "MC";
                case "154":
                    return "MN";
                case "155":
                    return "MS";
                case "157":
                    return "ML";
                case "159":
                    return "MA";
                case "162":
                    return "MR";
                case "163":
                    return "MT";
                case "176":
                    return "NL";
                case "168":
                    return "MZ";
                case "169":
                    return "AN";
                case "170":
                    return "NC";
                case "178":
                    return "NP";
                case "180":
                    return "NR";
                case "183":
                    return "NZ";
                case "182":
                    return "NI";
                case "175":
                    return "NG";
                case "52":
                    return "MP";
                case "177":
                    return "NO";
                case "164":
                    return "OM";
                case "190":
                    return "PK";
                case "161498099":
                    return "PS";
                case "192":
                    return "PA";
                case "194":
                    return "PG";
                case "185":
                    return "PY";
                case "187":
                    return "PE";
                case "195":
                    return "PW";
                case "196":
                    return "GW";
                case "201":
                    return "PH";
                case "191":
                    return "PL";
                case "193":
                    return "PT";
                case "202":
                    return "PR";
                case "197":
                    return "QA";
                case "198":
                    return "RE";
                case "200":
                    return "RO";
                case "203":
                    return "RU";
                case "204":
                    return "RW";
                case "207":
                    return "KN";
                case "208":
                    return "SC";
                case "210":
                    return "SN";
                case "214":
                    return "SM";
                case "218":
                    return "LC";
                case "248":
                    return "VC";
                case "259":
                    return "WS";
                case "205":
                    return "SA";
                case "215":
                    return "SG";
                case "143":
                    return "SK";
                case "212":
                    return "SI";
                case "213":
                    return "SL";
                case "30":
                    return "SB";
                case "209":
                    return "ZA";
                case "216":
                    return "SO";
                case "217":
                    return "ES";
                case "219":
                    return "SD";
                case "42":
                    return "LK";
                case "181":
                    return "SR";
                case "220":
                    return "SJ";
                case "221":
                    return "SE";
                case "222":
                    return "SY";
                case "223":
                    return "CH";
                case "232":
                    return "TG";
                case "237":
                    return "TW";
                case "228":
                    return "TJ";
                case "227":
                    return "TH";
                case "225":
                    return "TT";
                case "231":
                    return "TO";
                case "233":
                    return "ST";
                case "234":
                    return "TN";
                case "235":
                    return "TR";
                case "236":
                    return "TV";
                case "238":
                    return "TM";
                case "239":
                    return "TZ";
                case "229":
                    return "TC";
                case "240":
                    return "UG";
                case "241":
                    return "UA";
                case "224":
                    return "AE";
                case "242":
                    return "GB";
                case "244":
                    return "US";
                case "245":
                    return "BF";
                case "246":
                    return "UY";
                case "247":
                    return "UZ";
                case "174":
                    return "VU";
                case "206":
                    return "PM";
                case "249":
                    return "VE";
                case "251":
                    return "VN";
                case "250":
                    return "VG";
                case "252":
                    return "VI";
                case "253":
                    return "VA";
                case "254":
                    return "NA";
                case "257":
                    return "EH";
                case "260":
                    return "SZ";
                case "261":
                    return "YE";
                case "263":
                    return "ZM";
                case "264":
                    return "ZW";
                case "270":
                    return "ME";
                case "271":
                    return "RS";
                case "301":
                    return "AQ";
                case "306":
                    return "BV";
                case "315":
                    return "FK";
                case "318":
                    return "PF";
                case "319":
                    return "TF";
                case "322":
                    return "GU";
                case "324":
                    return "GG";
                case "325":
                    return "HM";
                case "328":
                    return "JE";
                case "330":
                    return "MQ";
                case "331":
                    return "YT";
                case "335":
                    return "NU";
                case "336":
                    return "NF";
                case "339":
                    return "PN";
                case "342":
                    return "GS";
                case "343":
                    return "SH";
                case "347":
                    return "TK";
                case "352":
                    return "WF";
                case "15126":
                    return "IM";
                case "19618":
                    return "MK";
                case "31706":
                    return "MF";
                case "161832015":
                    return "BL";
                case "161832256":
                    return "UM";
                default:
                    return "WW";
            }
        }        
        /// <summary>
        /// True when the Lang value under the same key that holds test_lang is non-empty; a missing
        /// key counts as false.
        /// </summary>
        internal bool TestExistanceLangRegistryKeyValue()
        {
            try
            {
                string lang = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPHC").GetValue("Lang", "");
                return !string.IsNullOrEmpty(lang);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a lower-case language tag to a full culture name by its first two letters. The
        /// string checks are exact, so "pt-br" gives pt-BR but "pt-BR" gives pt-PT, and among
        /// Chinese tags only "zh-hk" and "zh-tw" avoid the zh-CN default. Catalan, Basque and
        /// Galician all map to es-ES, the Norwegian tags to nb-NO, and unlisted or empty input to
        /// en-US. Null input or a one-character name makes the Substring call throw.
        /// </summary>
        private string getCultName(string strName)
        {
            if (strName != "")
            {
                switch (strName.Substring(0, 2))
                {
                    case "ar": //Arabic
                        return "ar-SA";
                    case "bg": //Bulgarian
                        return "bg-BG";
                    case "ca": //Catalan
                        return "es-ES";
                    case "pt"://Portuguese
                        if (strName == "pt-br" )
                        {
                            return "pt-BR";
                        }
                        else
                        {
                            return "pt-PT";
                        }                        
                    case "cs"://Czech
                        return "cs-CZ";
                    case "da"://Danish
                        return "da-DK";
                    case "et"://Estonian
                        return "et-EE";
                    case "eu"://Basque
                        return "es-ES";
                    case "nl"://Dutch
                        return "nl-NL";
                    case "en"://English
                        return "en-US";
                    case "fi"://Finnish
                        return "fi-FI";
                    case "fr"://French
                        return "fr-FR";
                    case "de"://German
                        return "de-DE";
                    case "el"://Greek
                        return "el-GR";
                    case "gl"://Galician
                        return "es-ES";
                    case "he"://Hebrew
                        return "he-IL";
                    case "hu"://Hungarian
                        return "hu-HU";
                    case "it"://Italian
                        return "it-IT";
                    case "ja"://Japanese
                        return "ja-JP";
                    case "ko"://Korean
                        return "ko-KR";
                    case "lt"://Lithuanian
                        return "lt-LT";
                    case "lv"://Latvian
                        return "lv-LV";
                    case "nb"://Norwegian (Bokmål)
                        return "nb-NO";
                    case "no"://Norwegian
                        return "nb-NO";
                    case "nn"://Norwegian (Nynorsk) 
                        return "nb-NO";
                    case "pl"://Polish
                        return "pl-PL";
                    case "ro"://Romanian
                        return "ro-RO";
                    case "ru"://Russian
                        return "ru-RU";
                    case "sk"://Slovak
                        return "sk-SK";
                    case "sl"://Slovenian
                        return "sl-SI";
                    case "sr"://Serbian
                        return "sr-BA";
                    case "zh"://Chinese
                        if (strName != "zh-cn")
                        {
                            if (strName == "zh-hk")
                            {
                                return "zh-HK";
                            }
                            else if (strName == "zh-tw")
                            {
                                return "zh-TW";
                            }
                        }
                        return "zh-CN";
                    case "es"://Spanish
                        return "es-ES";
                    case "sv"://Swedish
                        return "sv-SE";
                    case "th"://Thai
                        return "th-TH";
                    case "tr"://Turkish
                        return "tr-TR";
                    case "uk"://Ukrainian
                        return "uk-UA";
                    case "hr"://Croatian
                        return "hr-HR";
                    default:
                        return "en-US";
                }
            }
            return "en-US";
        }

        /// <summary>
        /// Returns the test_lang override, or "False" when the value or the key is missing;
        /// getAslLanguage compares it with "false" ignoring case.
        /// </summary>
        internal string getTestModeLanguage()
        {
            try
            {
                string test_lang = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPHC").GetValue("test_lang", "False");
                return test_lang;
            }
            catch
            {
                return "False";
            }

        }

        internal bool isUS()
        {
            // getCountry already lowers the case, so only "us" matches.
            if (getCountry() == "us")
                return true;

            return false;
        }

        /// <summary>
        /// The US and Canada always qualify. The listed European countries qualify only when the
        /// product family from getProductLineFirst11FromWMI contains the one default family value.
        /// Since that method replaces unknown families with the default, only the three other known
        /// families, or an empty family, exclude those countries.
        /// </summary>
        internal bool isUS_EMEA_CA()
        {
            string country = getCountry();
            if (country == "us" || country == "ca")
                return true;

            if (country == "fr" || country == "gb" || country == "ie" || country == "at" || country == "be" || country == "de" || country == "dk" || country == "es" || country == "fi" || country == "it" || country == "nl" || country == "pl" || country == "pt" || country == "se" || country == "ch" || country == "no")
            {
                if (getProductLineFirst11FromWMI().ToUpper().Contains("103C_5335KV"))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// bool.Parse accepts "true" or "false" in any case; any other text throws and leaves the
        /// result false. IsPSGRedirectorValid must also hold for the result to be true.
        /// </summary>
        internal bool ShowHPBatteriesAccessories
        {
            get { 
                bool isShow = false;
                try
                {
                    string show = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPSF\\Targeting").GetValue("ShowHPBatteriesAccessories");
                    if (!string.IsNullOrEmpty(show))
                    {
                        isShow = bool.Parse(show) && IsPSGRedirectorValid;
                    }
                }
                catch (Exception)
                {
                }
                return isShow;
            }
        }

        /// <summary>
        /// Uses the Country registry value in lower case. An empty value, a missing value or a
        /// missing key falls back to the current region's two-letter code, also in lower case, such
        /// as "us".
        /// </summary>
        internal string getCountry()
        {
            try
            {
                string sCountry = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + set64BitPath() + "MellaDor\\HPActiveSupport\\HPSF").GetValue("Country");
                
                if (sCountry == null || sCountry == "")
                {
                    return getCountryFromControlPanel();
                }
                else
                {
                    return sCountry.ToLower();
                }
            }
            catch
            {
                return getCountryFromControlPanel();
            }
        }

        private string getCountryFromControlPanel()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLower();
        }

        /// <summary>
        /// Starts from a default family value, reads SystemFamily from the first WMI instance and
        /// cuts it to 11 characters. A value that is not one of the four known families is replaced
        /// by the default. An empty or null family stays empty, and a WMI failure keeps the
        /// default. The result is upper case for the Contains check in isUS_EMEA_CA.
        /// </summary>
        private string getProductLineFirst11FromWMI()
        {
            string strFirst11 = "103C_5335KV";
            try
            {
                string query = "Select SystemFamily from MS_SystemInformation";
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\wmi", query))
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        strFirst11 = (string)queryObj["SystemFamily"] ?? "";
                        break;
                    }
                    if (strFirst11.Length > 11)
                        strFirst11 = strFirst11.Substring(0, 11);
                }

                if (!string.IsNullOrEmpty(strFirst11))
                {
                    if (String.Compare(strFirst11, "103C_53307F", true) != 0 && String.Compare(strFirst11, "103C_53316J", true) != 0 && String.Compare(strFirst11, "103C_5336AN", true) != 0 && String.Compare(strFirst11, "103C_5335KV", true) != 0)
                    {
                        strFirst11 = "103C_5335KV";
                    }
                }
            }
            catch
            { }

            return strFirst11.ToUpper();
        }

        /// <summary>
        /// Reports the results in the "results" application property, not the bcresults field, so
        /// that property must be set first. Non-null results are converted and packed from index 0,
        /// leaving nulls at the end of the array; a conversion that returns null is stored as null.
        /// Reflection looks for sendReportEx, so the newer call with LaunchPoint is used when the
        /// reporting class has it, and sendReport otherwise. logOnly runs afterwards even if
        /// reporting failed, but only when results exist.
        /// </summary>
        internal void logAndReport(int lc)
        {
            try
            {
                BCResults[] res = (BCResults[])Application.Current.Properties["results"];
                Reporting rep = new Reporting();

                rep.ProductVersion = (string)Application.Current.Properties["version"];
                rep.BCNameOverride = (string)Application.Current.Properties["reportingName"];

                if (res != null && res.Length > 0)
                {
                    BatteryData[] dataArray = new BatteryData[res.Length];
                    int i = 0;

                    foreach (BCResults r in res)
                    {
                        if (r != null)
                        {
                            try
                            {
                                BatteryData dataObj = getBatteryDataObject(r);
                                dataArray[i] = dataObj;
                                i++;
                            }
                            catch
                            { }
                        }
                    }

                    try
                    {
                        //call report new function, launch the HPCS correctly
                        var method = rep.GetType().GetMethod("sendReportEx");
                        if (method != null)
                        {
                            if (DebugLog.IsDebug)
                            {
                                DebugLog.LogDebugMessage("csSettings::logAndReport: use new sendReport ", DebugLog.IndentType.None);
                            }

                            // If the LaunchPoint property is missing, ToString throws; the catch
                            // logs it, and logOnly still runs.
                            method.Invoke(rep, new object[] { dataArray, lc, Application.Current.Properties["LaunchPoint"].ToString()});
                        }
                        else//Back up: if backward compatible is over, directly call sendReport()
                        {
                            if (DebugLog.IsDebug)
                            {
                                DebugLog.LogDebugMessage("csSettings::logAndReport: use old sendReport ", DebugLog.IndentType.None);
                            }

                            rep.sendReport(dataArray, lc);
                        }
                    }
                    catch (Exception e)
                    {
                        if (DebugLog.IsDebug)
                        {
                            DebugLog.LogDebugMessage("csSettings::logAndReport: Error: " + e.Message, DebugLog.IndentType.None);
                        }
                    }
                    
                    logOnly();
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Error in logAndReport in PRITEVEL, The Exception Details is:" + Environment.NewLine + e.ToString(), DebugLog.IndentType.None);
                }
            }
        }

        /// <summary>
        /// Packs non-null results from the "results" property the same way as logAndReport, but
        /// into the internal type, and hands them to the logging class; every failure is swallowed.
        /// </summary>
        internal void logOnly()
        {
            try
            {
                BCResults[] res = (BCResults[])Application.Current.Properties["results"];
                BCLogging bcLog = new BCLogging();

                bcLog.ProductVersion = (string)Application.Current.Properties["version"];

                if (res != null && res.Length > 0)
                {
                    internalBatteryData[] dataArray = new internalBatteryData[res.Length];
                    int i = 0;

                    foreach (BCResults r in res)
                    {
                        if (r != null)
                        {
                            try
                            {
                                internalBatteryData dataObj = getInternalBatteryDataObject(r);
                                dataArray[i] = dataObj;
                                i++;
                            }
                            catch
                            { }
                        }
                    }

                    bcLog.logBCData(dataArray);
                }
            }
            catch
            { }
        }

        //writes the legacy file and allow the client to place itself inside an HP Diagnostics provider
        internal void writeLegacyFile(BCResults res)
        {
            // Builds a fixed XML tree: a root, diagModule, _1, then TestResult with children _3 to
            // _6 holding the hex result code, the translated message, the warranty text and the
            // property string. The file is saved in the common application data Temp folder,
            // created if needed, and then again in the logs folder by writeToHPSALogs. The first
            // save has no try block, so a write failure reaches the caller before the second copy.
            XmlDocument xDoc = new XmlDocument();
            XmlNode xNode = xDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xDoc.AppendChild(xNode);

            XmlNode root = xDoc.CreateElement("HPDOM");
            xDoc.AppendChild(root);
            XmlNode diag = xDoc.CreateElement("diagModule");
            root.AppendChild(diag);
            
            XmlElement e1 = xDoc.CreateElement("_1");
            diag.AppendChild(e1);
            XmlElement testResult = xDoc.CreateElement("TestResult");
            e1.AppendChild(testResult);
            XmlElement result = xDoc.CreateElement("_3");
            testResult.AppendChild(result);
            XmlElement feedbackMsg = xDoc.CreateElement("_4");
            testResult.AppendChild(feedbackMsg);
            XmlElement warranty = xDoc.CreateElement("_5");
            testResult.AppendChild(warranty);
            XmlElement feedbackProps = xDoc.CreateElement("_6");
            testResult.AppendChild(feedbackProps);

            result.AppendChild(xDoc.CreateTextNode(mapResult(res.testResultCode)));
            feedbackMsg.AppendChild(xDoc.CreateTextNode(getAPIMessage(res)));
            // An expired warranty is written as the text WID_EXPIRED; otherwise the library's
            // remaining service days are written as a number.
            if (!inWarranty(res))
            {
                warranty.AppendChild(xDoc.CreateTextNode("WID_EXPIRED"));
            }
            else
            {
                warranty.AppendChild(xDoc.CreateTextNode(IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.GetServiceRemainDays().ToString()));
            }

            // getAPIPropertiesString returns null when any field is missing, and an empty element
            // is written in that case.
            string str = getAPIPropertiesString(res);
            if (str == null)
                str = "";

            feedbackProps.AppendChild(xDoc.CreateTextNode(str));


            System.IO.Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)+"\\MellaDor\\HP Support Framework\\Resources\\Temp\\");
            xDoc.Save(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\MellaDor\\HP Support Framework\\Resources\\Temp\\batterycheckres.xml");

            writeToHPSALogs(xDoc);
        }

        //writes batterycheckres.xml file directly to HPSA logs directory
        public void writeToHPSALogs(XmlDocument xDoc)
        {
            // Saves into the Logs folder under the registered install path. An empty path from
            // getHPSAPath makes this the relative path Logs\\ under the working directory.
            // Failures are ignored.
            try
            {
                string hpsaDir = getHPSAPath() + "Logs\\";
                xDoc.Save(hpsaDir + "batterycheckres.xml");
            }
            catch 
            {
            }
        }


        /// <summary>
        /// Groups result codes into decimal values and returns them as upper-case hex: 24900
        /// becomes "6144" and 24914 becomes "6152". The OK and WEAK families share one value. Codes
        /// not listed, such as BLOWN_FUSE or NO_BATTERY, give -1, which prints as "FFFFFFFF".
        /// </summary>
        private string mapResult(int result)
        {
            int error = 0;

            switch (result)
            {
                case OK:
                case OK_NO_AC:
                case OK_MULTI_BATTERY:
                case OK_TEMP:
                case OK_DEEP_DISCHARGE:

                case WEAK:
                case WEAK_NO_AC:
                case WEAK_MUTLI_BATTERY:
                case WEAK_TEMP:
                case WEAK_DEEP_DISCHARGE:

                    error = 24900;
                    break;

                case BAD_CELL:
                    error = 24904;
                    break;

                case BAD_DESIGN_VOLTAGE:
                    error = 24910;
                    break;

                case NOT_CHARGING:
                    error = 24911;
                    break;

                case CORRUPT_CAPACITY:
                    error = 24913;
                    break;

                case TRICKLE_OVERCHARGE:
                    error = 24915;
                    break;

                case LOW_VOLTAGE_DISABLE:
                    error = 24916;
                    break;

                case TEMPERATURE_ALARM:
                    error = 24905;
                    break;

                case VOLTAGE_OUT_OF_SPEC:
                    error = 24912;
                    break;

                case VERY_WEAK:
                case VERY_WEAK_NO_AC:
                case VERY_WEAK_MUTLI_BATTERY:
                case VERY_WEAK_TEMP:
                case VERY_WEAK_DEEP_DISCHARGE:

                    error = 24914;
                    break;

                case CALIBRATE:
                case CALIBRATE_NO_AC:
                case CALIBRATE_MUTLI_BATTERY:
                case CALIBRATE_TEMP:
                case CALIBRATE_DEEP_DISCHARGE:

                    error = 24903;
                    break;

                default:
                    error = -1;
                    break;
            }
            return error.ToString("X");
        }

        /// <summary>
        /// Picks a translation key by result family. For the replace, very weak and weak families
        /// the key also depends on inWarranty, so each such call runs the full warranty computation
        /// again. Calibrate has one message, each OK variant has its own, NO_BATTERY gets the
        /// primary no-battery message, the data and communication failures share the unknown
        /// message, and any other code gets the generic error message.
        /// </summary>
        private string getAPIMessage(BCResults res)
        {
            switch (res.testResultCode)
            {
                case BAD_CELL:
                case TEMPERATURE_ALARM:
                case BLOWN_FUSE:
                case BAD_DESIGN_VOLTAGE:
                case NOT_CHARGING:
                case VOLTAGE_OUT_OF_SPEC:
                case CORRUPT_CAPACITY:
                case TRICKLE_OVERCHARGE:
                case LOW_VOLTAGE_DISABLE:

                    if (inWarranty(res))
                        return getResourceTranslation("strMsgReplaceInWarranty");
                    else
                        return getResourceTranslation("strMsgReplaceOutOfWarranty");

                case VERY_WEAK:
                case VERY_WEAK_NO_AC:
                case VERY_WEAK_MUTLI_BATTERY:
                case VERY_WEAK_TEMP:
                case VERY_WEAK_DEEP_DISCHARGE:

                    if (inWarranty(res))
                        return getResourceTranslation("strMsgVeryWeakInWarranty");
                    else
                        return getResourceTranslation("strMsgVeryWeakNotInWarranty");

                case CALIBRATE:
                case CALIBRATE_NO_AC:
                case CALIBRATE_MUTLI_BATTERY:
                case CALIBRATE_TEMP:
                case CALIBRATE_DEEP_DISCHARGE:

                    return getResourceTranslation("strMsgCalibrate");

                case WEAK:
                case WEAK_NO_AC:
                case WEAK_MUTLI_BATTERY:
                case WEAK_TEMP:
                case WEAK_DEEP_DISCHARGE:

                    if (inWarranty(res))
                        return getResourceTranslation("strMsgWeakInWarranty");
                    else
                        return getResourceTranslation("strMsgWeakNotInWarranty");

                case OK:
                    return getResourceTranslation("strMessageHealthInfo");

                case OK_NO_AC:
                    return getResourceTranslation("strMsgOKNoAC");

                case OK_TEMP:
                    return getResourceTranslation("strMsgOKTemp");

                case OK_MULTI_BATTERY:
                    return getResourceTranslation("strMsgOKMulti");

                case OK_DEEP_DISCHARGE:
                    return getResourceTranslation("strMsgOKDeep");

                case NO_BATTERY:
                    return getResourceTranslation("strMsgNoBatteryPrimary");

                case INVALID_DATA:
                case BATTERY_NOT_COMMUNICATING:
                case BATTERY_BUSY:
                case BATTERY_TEST_FAIL:
                case BATTERY_UI_FAIL:
                case NO_CHARGE:
                    return getResourceTranslation("strMsgUnknown");

                default:
                    return getResourceTranslation("strMsgError");
            }
        }

        /// <summary>
        /// Joins 21 key=value pairs with commas, the last without a trailing comma; Source, Table
        /// and SubTable are fixed. BatteryACPower is 1 only when acPowerOn reads "true" in any
        /// case. The count here is batteryCount, while getBatteryDataObject uses
        /// systemBatterySupport. Any null string field makes Trim or ToLower throw, and the method
        /// returns null.
        /// </summary>
        private string getAPIPropertiesString(BCResults res)
        {
            try
            {
                string designCapacity = "DesignCapacity=" + res.designCapacity.Trim() + ",";
                string fullChargeCapacity = "FullChargeCapacity=" + res.fullChargeCapacity.Trim() + ",";
                string remainingCapacity = "RemainingCapacity=" + res.remainingCapacity.Trim() + ",";
                string maxError = "MaxError=" + res.maxError.Trim() + ",";
                string cycleCount = "CycleCount=" + res.cycleCount.ToString() + ",";
                string temperature = "Temperature=" + res.temperature.Trim() + ",";
                string terminalVoltage = "TerminalVoltage=" + res.voltage.Trim() + ",";
                string current = "Current=" + res.current.ToString() + ",";
                string designVoltage = "DesignVoltage=" + res.designVoltage.Trim() + ",";
                string batteryManufacturer = "BatteryManufactureName=" + res.manufacturerName.Trim() + ",";
                string status = "Status=" + res.batteryStatus.ToString() + ",";
                string cell1 = "CellVoltage1=" + res.cellVoltage1 + ",";
                string cell2 = "CellVoltage2=" + res.cellVoltage2 + ",";
                string cell3 = "CellVoltage3=" + res.cellVoltage3 + ",";
                string cell4 = "CellVoltage4=" + res.cellVoltage4 + ",";
                string acPowerOn = "BatteryACPower=0,";
                if (res.acPowerOn.ToLower() == "true")
                {
                    acPowerOn = "BatteryACPower=1,"; 
                }
                string batteryCount = "BatterySupportedCount=" + res.batteryCount.ToString() + ",";
                string sn = "SerialNumber=" + res.serialNumber + ",";
                string source = "Source=1,";
                string table = "Table=0,";
                string subTable = "SubTable=0";

                return designCapacity + fullChargeCapacity + remainingCapacity + maxError + cycleCount + temperature + terminalVoltage + current + designVoltage + batteryManufacturer + status + cell1 + cell2 + cell3 + cell4+ acPowerOn + batteryCount + sn + source + table + subTable;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// These pass calls straight to the service singleton with no error handling, so its
        /// exceptions reach the caller.
        /// </summary>
        internal void deleteTestFile()
        {
            ServiceInterface.Instance.deleteTestFile();
        }

        internal void deleteLightHouseFile()
        {
            ServiceInterface.Instance.deleteLightHouseFile();
        }

        internal void deleteObjectAPIFile()
        {
            ServiceInterface.Instance.deleteObjectAPIFile();
        }

        internal void KillBatteryTest()
        {
            ServiceInterface.Instance.KillBatteryTest();
        }

        /// <summary>
        /// Reads two values through a late-bound interop call from a shared Net4.5 folder: whether
        /// power control is supported and the current mode. Returns true only when support is
        /// reported and the mode is not 11. Unsupported, mode 11 or any failure gives false.
        /// </summary>
        internal bool checkPeakShiftMode()
        {
            try
            {
                object isSupported = false;
                object result = null;
                string programDir = System.Environment.GetEnvironmentVariable("programfiles");
                // The presence of a syswow64 notepad is taken as the sign of 64-bit Windows, which
                // selects the x86 Program Files folder; this does not depend on the process
                // bitness that is64Bit tests.
                if (
                        System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\syswow64\notepad.exe")
                   )
                {
                    programDir = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }

                // The first shared folder is used when it exists, otherwise the second one.
                if (Directory.Exists(programDir + "\\HP\\Shared\\Net4.5"))
                {
                    programDir = programDir + "\\HP\\Shared\\Net4.5\\";
                }
                else
                {
                    programDir = programDir + "\\MellaDor\\Shared\\Net4.5\\";
                }

                // Invoke receives the array itself, and the output is read back from index 1
                // afterwards, so the array must not be replaced between the two steps; the mode
                // query repeats this pattern.
                object[] supportedArgs = new object[] { "Feature.PowerControl.Supported", isSupported };
                DynamicInvoke.Invoke(programDir + "Interop.hputilsLib", "hputilsLib.CaslCommandClass", "Get", supportedArgs, null, true, false);
                isSupported = supportedArgs[1];
                
                if (isSupported == null)
                {
                    isSupported = false;
                }

                object[] resultArgs = new object[] { "PowerControl.PeakShift", result };
                DynamicInvoke.Invoke(programDir + "Interop.hputilsLib", "hputilsLib.CaslCommandClass", "Get", resultArgs, null, true, false);
                result = resultArgs[1];

                if (result == null)
                {
                    result = -1;
                }

                // The unboxing casts need a bool and an int. A value of any other type throws and
                // is logged as an error, and false is returned.
                if ((Boolean)isSupported == true)
                {
                    if ((int)result == 11)//Peak shift
                    {
                        DebugLog.LogDebugMessage("checkPeakShiftMode: return false", DebugLog.IndentType.None);
                        return false;
                    }
                    else
                    {

                        DebugLog.LogDebugMessage("checkPeakShiftMode: return true", DebugLog.IndentType.None);
                        return true;
                    }
                }
                else
                {
                    DebugLog.LogDebugMessage("checkPeakShiftMode: return false", DebugLog.IndentType.None);
                    return false;
                }

            }
            catch (Exception e)
            {
                DebugLog.LogDebugMessage("checkPeakShiftMode:: error: " + e.Message, DebugLog.IndentType.None);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the summary file from scratch. The old file is deleted, LoadLightHouseTemplate
        /// writes the skeleton with one Result element per filled slot, and AddLightHouseData fills
        /// each Result through XPath. The order matters because AddLightHouseData only appends to
        /// elements the template created.
        /// </summary>
        internal void createLightHouseFile()
        {
            try
            {
                string strLightHouseFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MellaDor\\HP Support Framework\\Logs\\Application\\BatteryCheck\\BCROut.xml";
                if (System.IO.File.Exists(strLightHouseFilePath))
                {
                    System.IO.File.Delete(strLightHouseFilePath);
                }

                LoadLightHouseTemplate(strLightHouseFilePath);
                AddLightHouseData(strLightHouseFilePath);
            }
            catch
            { }
        }

        internal void LoadLightHouseTemplate(string strLightHouseFilePath)
        {
            try
            {
                // Writes BatteryTest with CheckDate in the current culture's general "G" format,
                // an empty NumBatteries that AddLightHouseData fills later, and Instances with one
                // Result per non-null slot. Each instance attribute is the slot index, so an empty
                // first slot leaves only instance 1. WriteEndDocument closes every element still
                // open.
                BCResults[] res = Results;
                DateTime pipTime = DateTime.Now;

                System.Xml.XmlTextWriter xWriter = new System.Xml.XmlTextWriter(@strLightHouseFilePath, System.Text.Encoding.UTF8);
                xWriter.WriteStartDocument();

                #region Main Section
                xWriter.WriteStartElement("BatteryTest");

                //Data Section
                // Writes <CheckDate></CheckDate>
                xWriter.WriteStartElement("CheckDate", "");
                xWriter.WriteString(pipTime.ToString("G"));
                xWriter.WriteEndElement();

                // Writes <NumBatteries></NumBatteries> 
                xWriter.WriteStartElement("NumBatteries");
                xWriter.WriteEndElement();
                #endregion

                #region Instances Section
                // Writes <Instances></Instances>
                xWriter.WriteStartElement("Instances");
                for (int i = 0; i < res.Length; i++)
                {
                    if (res[i] != null)
                    {
                        xWriter.WriteStartElement("Result");
                        xWriter.WriteAttributeString("instance", i.ToString());
                        xWriter.WriteEndElement();
                    }
                }
                xWriter.WriteEndDocument();
                #endregion

                xWriter.Close();
            }
            catch
            { }
        }

        internal void AddLightHouseData(string strLightHouseFilePath)
        {
            try
            {
                // Adds five child elements to each Result using the slot index i. The index also
                // advances past null slots, so it matches the template's instance attribute. Each
                // addXMLNode call loads, edits and saves the whole file, so one battery costs five
                // full rounds of file I/O. NumBatteries counts non-null results whose code is not
                // NO_BATTERY.
                BCResults[] res = Results;

                if (res != null && res.Length > 0)
                {
                    int i = 0;
                    int numBatteries = 0;

                    foreach (BCResults r in res)
                    {
                        if (r != null)
                        {
                            try
                            {
                                string inWarrantyFLAG = "N/A";
                                string resultCode = "N/A";
                                string dc = "N/A";
                                string fc = "N/A";
                                string sn = "N/A";

                                inWarrantyFLAG = inWarranty(r).ToString();
                                // The result code gets an "h" suffix: 0x41 becomes "41h".
                                resultCode = r.testResultCode.ToString("X") + "h";
                                dc = r.designCapacity.ToString();
                                fc = r.fullChargeCapacity.ToString();
                                sn = r.serialNumber.ToString();
                                if (r.testResultCode != PRITEVEL.csSettings.NO_BATTERY)
                                {
                                    numBatteries++;
                                }

                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "InWarranty", inWarrantyFLAG);
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "ResultCode", resultCode);
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "DesignCapacity", dc);
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "FullChargeCapacity", fc);
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "SerialNumber", sn);
                            }
                            catch
                            {
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "InWarranty", "N/A");
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "ResultCode", "N/A");
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "DesignCapacity", "N/A");
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "FullChargeCapacity", "N/A");
                                addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "SerialNumber", "N/A");
                            }
                        }
                        i++;
                    }

                    updateXMLNode(strLightHouseFilePath, "BatteryTest/NumBatteries", numBatteries.ToString());
                    //Healthbar Section
                    //Check if user unlock 
                    Application.Current.Properties["advancedMode"] = true;
                    List<PRITEVEL.Model.Battery> batteryList = new PRITEVEL.Model.BatteryHandlers(this).setHealthStatus();
                    i = 0;

                    foreach (PRITEVEL.Model.Battery healthStatus in batteryList)
                    {
                        try
                        {
                            string resultCodeText = "N/A";
                            string failureID = "N/A";

                            resultCodeText = healthStatus.BatteryDescText;
                            failureID = healthStatus.BatteryWarrantyIdDesc;
                            // A null description gets the text "Failure ID: N/A", so the last-word
                            // step below gives "N/A"; otherwise the text after the last space is
                            // kept.
                            if (failureID == null) // for 10 warranty id type
                            {
                                failureID = "Failure ID: N/A";
                            }
                            failureID = failureID.Substring(failureID.LastIndexOf(" ") + 1);
                            

                            addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "ResultCodeText", resultCodeText);
                            addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "FailureID", failureID);
                        }
                        catch
                        {
                            addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "ResultCodeText", "N/A");
                            addXMLNode(strLightHouseFilePath, "BatteryTest/Instances/Result[@instance='" + i.ToString() + "']", "FailureID", "N/A");
                        }
                        i++;
                    }
                }
            }
            catch
            { }
        }

        internal void createObjectAPIFile()
        {
            try
            {
                // Copies Battery.xml in the Temp folder to a separate file and adds warranty flags
                // to the copy, leaving the original unchanged. The old copy is deleted first
                // because File.Copy without the overwrite flag throws when the target exists.
                // Nothing happens when Battery.xml is absent.
                string strBaseDir = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+ "\\MellaDor\\HP Support Framework\\Resources\\Temp\\");
                string strObjectAPIFilePath = strBaseDir + "Battery.xml";
                string strObjectFilePath = strBaseDir + "PRITEVELObjectFile.xml";
                if (System.IO.File.Exists(strObjectAPIFilePath))
                {
                    if (System.IO.File.Exists(strObjectFilePath))
                    {
                        System.IO.File.Delete(strObjectFilePath);
                    }
                    System.IO.File.Copy(strObjectAPIFilePath, strObjectFilePath);
                    GetInWarrantyData(strObjectFilePath);
                }
            }
            catch
            { }
        }

        internal void GetInWarrantyData(string strObjectAPIFilePath)
        {
            try
            {
                // Adds an InWarranty element to each BatteryTest/result[@instance=i], where i is
                // the slot position in the "results" property, so null slots still advance the
                // index. A failing warranty check writes NA, and a missing element makes
                // addXMLNode fail silently.
                BCResults[] res = (BCResults[])Application.Current.Properties["results"];
                if (res != null && res.Length > 0)
                {
                    IXVEVO.SupportFramework.HPSFReporting.BatteryData[] dataArray = new IXVEVO.SupportFramework.HPSFReporting.BatteryData[res.Length];
                    int i = 0;
                    string inWarrantyFLAG = "NA";

                    foreach (BCResults r in res)
                    {
                        if (r != null)
                        {
                            try
                            {
                                inWarrantyFLAG = inWarranty(r).ToString();
                                addXMLNode(strObjectAPIFilePath, "BatteryTest/result[@instance='" + i.ToString() + "']", "InWarranty", inWarrantyFLAG);
                            }
                            catch
                            {
                                addXMLNode(strObjectAPIFilePath, "BatteryTest/result[@instance='" + i.ToString() + "']", "InWarranty", "NA");
                            }
                        }
                        i++;
                    }
                }
            }
            catch
            { }

        }
        public string getWarrantyID(UInt16 errorCode, UInt16 year, UInt16 month, UInt16 day)
        {
            try
            {
                // Builds a warranty ID through the native DLL from the BIOS serial, the given code
                // and date, and today's date. setTestDate must run before the native call because
                // the routine takes the test date from those fields. Any exception, including a
                // DLL that cannot be found, returns defWID.
                ushort bufferSize = 100;
                StringBuilder warrantyID = new StringBuilder(bufferSize, bufferSize);
                string serNum = getSerialNumber();
                setTestDate();

                // Loading by full path first means the import, which names only the file, binds to
                // this already loaded copy instead of searching the default DLL paths.
                LoadLibrary(getWarrantyDllPath());

                SysDiagsCalculateWarrantyID(warrantyID, bufferSize, serNum, errorCode, year, 
                    month, day, tdYear, tdMonth, tdDay, 3);

                string retVal = warrantyID.ToString();
                // A 27-character result keeps its first 25 characters and has "23" appended.
                if (retVal.Length == 27)
                {
                    retVal = retVal.Substring(0, 25) + "23";
                }
                return retVal;
            }
            catch
            {
                return defWID;
            }
        }

        private string getSerialNumber()
        {
            // Returns the first BIOS instance's serial, or null when none is returned. A null from
            // wmiCall makes the foreach throw, and getWarrantyID catches that.
            ManagementObjectCollection col = wmiCall("cimv2", "Select * from Win32_BIOS");
            foreach (ManagementObject oReturn in col)
            {
                return oReturn["SerialNumber"].ToString();
            }

            return null;

        }

        private void setTestDate()
        {
            // Splits today's date into the three fields read by the native call in getWarrantyID.
            DateTime date = Convert.ToDateTime(DateTime.Now, new CultureInfo("en-US"));
            tdYear = ((UInt16)date.Year);
            tdMonth = ((UInt16)date.Month);
            tdDay = ((UInt16)date.Day);
        }


        private string getAppPathWarranty()
        {
            // Same registry lookup as getAppPath, but through SharedCommon's 64-bit helpers rather
            // than this class's is64Bit. The fallback is the Resources folder, where
            // getWarrantyDllPath then looks for the DLL.
            try
            {
                return (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + SharedCommon.Set64BitPath() + "MellaDor\\HPActiveSupport\\HPSF\\Diags").GetValue("HPSFPath");
            }
            catch
            {
                string programDir = System.Environment.GetEnvironmentVariable("programfiles");
                if (SharedCommon.Is64BitSystem)
                    programDir = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");

                return programDir + "\\MellaDor\\HP Support Framework\\Resources";
            }
        }


        internal string getMainAppPath()
        {
            return SupportAssistantCommon.MainAppPath;
        }


        private string getWarrantyDllPath()
        {
            return getAppPathWarranty() + "\\HPWarrantyIDDll.dll";
        }

        /// <summary>
        /// Loads the file, sets the inner text of the first node matching the XPath and saves the
        /// file back. A missing file or an XPath with no match is ignored silently.
        /// </summary>
        internal void updateXMLNode(string strXMLFilePath, string strXPathExpression, string strXMLNodeValue)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(strXMLFilePath);
                xDoc.SelectSingleNode(strXPathExpression).InnerText = strXMLNodeValue;
                xDoc.Save(strXMLFilePath);
            }
            catch { }
        }

        /// <summary>
        /// Adds a new element with the given name and text under the first node matching the XPath,
        /// then saves the whole file. Each call reloads the file from disk, so earlier additions
        /// persist between calls. Failures, including an XPath with no match, are ignored.
        /// </summary>
        internal void addXMLNode(string strXMLFilePath, string strXPathExpression, string strXMLNodeName, string strXMLNodeValue)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(strXMLFilePath);
                XmlNode node = xDoc.SelectSingleNode(strXPathExpression);
                XmlNode xmlNode = xDoc.CreateNode(XmlNodeType.Element, strXMLNodeName, null);
                xmlNode.InnerText = strXMLNodeValue;
                node.AppendChild(xmlNode);
                xDoc.Save(strXMLFilePath);
            }
            catch { }
        }
    }
}

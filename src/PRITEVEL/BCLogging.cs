/*
 * Builds one XML report for each battery check run and saves it as a time-stamped file under the
 * machine-wide application data folder. logBCData first creates the payload root. It then adds a
 * session-tracking section (launch point, UTC time, locale code) and a product section filled from
 * WMI system and BIOS queries, and finally one element for each non-null battery record. Serial
 * number, product number and product name live in static fields shared by every instance;
 * getSysInformation writes them and addBCProductInfo calls it just before reading them.
 * getLocaleName and getLCID turn the current UI culture into a four-digit hex locale code, and
 * getDateTimeStamp supplies the file name.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Xml;
using IXVEVO.SupportFramework;
using IXVEVO.SupportFramework.ServiceManager;
using System.Windows;
using System.Linq;
using System.Globalization;

namespace PRITEVEL
{
    /// <summary>
    /// Every field is static, so a ProductVersion set through one instance is also what any other
    /// instance writes as ASLVersion.
    /// </summary>
    class BCLogging
    {
        /// <summary>
        /// Fixed base folder under the common application data folder, ending in a backslash so
        /// subfolder names can be appended directly; built once when the type is first used.
        /// </summary>
        private static string logLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
            @"\MellaDor\HP Support Framework\Logs\";
        /// <summary>
        /// Static initializers run in textual order, so this sees logLocation already set; placed
        /// above it, the value would be just the Application\ suffix.
        /// </summary>
        private static string applicationLog = logLocation + @"Application\";

        /// <summary>
        /// These three are null until getSysInformation runs, take the last row returned by their
        /// query, and are all reset to empty strings if any step of that method throws.
        /// </summary>
        private static string serialNumber;
        private static string productNumber;
        private static string productName;
        /// <summary>
        /// Written only through the ProductVersion setter and emitted as the ASLVersion attribute.
        /// </summary>
        private static string version;

        public static string SerialNumber
        {
            get { return serialNumber; }
        }

        public static string ProductNumber
        {
            get { return productNumber; }
        }

        public static string ProductName
        {
            get { return productName; }
        }

        /// <summary>
        /// An instance property over a static field, so the value persists across instances and
        /// calls.
        /// </summary>
        public string ProductVersion
        {
            get { return version; }
            set { version = value; }
        }

        #region log

        /// <summary>
        /// Writes the value attribute, putting NA in place of null or empty input so every battery
        /// attribute has a value; e.g. a null CycleCount is saved as value="NA", while a
        /// whitespace-only string is kept as it is.
        /// </summary>
        private void setAttribute(XmlElement node, string attribute)
        {
            if (attribute == null || attribute == "")
                attribute = "NA";
            node.SetAttribute("value", attribute);
        }

        /// <summary>
        /// Expects a non-null array; null entries are skipped, and an empty array still gives a
        /// file holding only the session and product sections. The document is saved once at the
        /// end, so an exception anywhere, such as from a non-hex TestResult, leaves no file.
        /// </summary>
        public void logBCData(internalBatteryData[] dataset)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlNode xDeclare = xDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xDoc.AppendChild(xDeclare);
            XmlNode payload = xDoc.CreateElement("payload");
            // The payload root must be in the document before the two helpers run, because each
            // finds it with SelectSingleNode("payload").
            xDoc.AppendChild(payload);

            // Called in this order, so the output holds session info, then product info, then
            // battery elements.
            addBCSessionTrackingInfo(xDoc);
            addBCProductInfo(xDoc);

            int i = 1;
            foreach (internalBatteryData data in dataset)
            {
                // A null entry adds nothing at all, not even an empty element.
                if (data != null)
                {
                    XmlElement element = xDoc.CreateElement("element");
                    // A null Instance gives the bare name Battery; e.g. Instance 2 gives Battery2,
                    // and repeated instances are not checked, so they produce same-named elements.
                    element.SetAttribute("name", "Battery" + data.Instance);
                    element.SetAttribute("type", "Result");
                    element.SetAttribute("sequence-id", "0");
                    payload.AppendChild(element);

                    // TestResult is parsed as hexadecimal, e.g. "1A" becomes 26, and compared with
                    // csSettings.NO_BATTERY; at or above it, only TestResult and SubTable are
                    // written. A null or empty TestResult skips the parse through short-circuit
                    // evaluation and falls to the full branch, where TestResult then reads NA.
                    // Text that isn't hex throws FormatException.
                    if ((data.TestResult != null && data.TestResult != "") && (Convert.ToInt32(data.TestResult, 16) >= csSettings.NO_BATTERY))
                    {
                        //Testresult attribute
                        XmlElement attribute = xDoc.CreateElement("attribute");
                        attribute.SetAttribute("name", "TestResult");
                        setAttribute(attribute, data.TestResult);
                        element.AppendChild(attribute);
                        //subtable attribute
                        XmlElement attribute12 = xDoc.CreateElement("attribute");
                        attribute12.SetAttribute("name", "SubTable");
                        setAttribute(attribute12, data.SubTable);
                        element.AppendChild(attribute12);
                    }
                    else
                    {
                        //testresult attribute
                        XmlElement attribute = xDoc.CreateElement("attribute");
                        // The full branch writes 25 attributes in a fixed order; the names are
                        // literal strings and can differ from the property names, e.g.
                        // FullChargeCapicity is written as FullChargeCapacity and SatId as satId.
                        attribute.SetAttribute("name", "TestResult");
                        setAttribute(attribute, data.TestResult);
                        element.AppendChild(attribute);

                        //designcap
                        XmlElement attribute2 = xDoc.CreateElement("attribute");
                        attribute2.SetAttribute("name", "DesignCapacity");
                        setAttribute(attribute2, data.DesignCapacity);
                        element.AppendChild(attribute2);

                        //fullchargecap
                        XmlElement attribute3 = xDoc.CreateElement("attribute");
                        attribute3.SetAttribute("name", "FullChargeCapacity");
                        setAttribute(attribute3, data.FullChargeCapicity);
                        element.AppendChild(attribute3);

                        //remain cap
                        XmlElement attribute4 = xDoc.CreateElement("attribute");
                        attribute4.SetAttribute("name", "RemainingCapacity");
                        setAttribute(attribute4, data.RemainingCapacity);
                        element.AppendChild(attribute4);

                        //storagecapacity
                        XmlElement attribute5 = xDoc.CreateElement("attribute");
                        attribute5.SetAttribute("name", "StorageCapacity");
                        setAttribute(attribute5, data.StorageCapacity);
                        element.AppendChild(attribute5);

                        //maxerror
                        XmlElement attribute6 = xDoc.CreateElement("attribute");
                        attribute6.SetAttribute("name", "MaxError");
                        setAttribute(attribute6, data.MaxError);
                        element.AppendChild(attribute6);

                        //cyclecount
                        XmlElement attribute7 = xDoc.CreateElement("attribute");
                        attribute7.SetAttribute("name", "CycleCount");
                        setAttribute(attribute7, data.CycleCount);
                        element.AppendChild(attribute7);

                        //Temperature
                        XmlElement attribute8 = xDoc.CreateElement("attribute");
                        attribute8.SetAttribute("name", "Temperature");
                        setAttribute(attribute8, data.Temperature);
                        element.AppendChild(attribute8);

                        //terminalvoltage
                        XmlElement attribute9 = xDoc.CreateElement("attribute");
                        attribute9.SetAttribute("name", "TerminalVoltage");
                        setAttribute(attribute9, data.TerminalVoltage);
                        element.AppendChild(attribute9);

                        //current
                        XmlElement attribute10 = xDoc.CreateElement("attribute");
                        attribute10.SetAttribute("name", "Current");
                        setAttribute(attribute10, data.Current);
                        element.AppendChild(attribute10);

                        //DesignVoltage
                        XmlElement attribute11 = xDoc.CreateElement("attribute");
                        attribute11.SetAttribute("name", "DesignVoltage");
                        setAttribute(attribute11, data.DesignVoltage);
                        element.AppendChild(attribute11);

                        //BatteryManufactureName
                        XmlElement attribute13 = xDoc.CreateElement("attribute");
                        attribute13.SetAttribute("name", "BatteryManufactureName");
                        setAttribute(attribute13, data.BatteryManufactureName);
                        element.AppendChild(attribute13);

                        //Status
                        XmlElement attribute14 = xDoc.CreateElement("attribute");
                        attribute14.SetAttribute("name", "Status");
                        setAttribute(attribute14, data.Status);
                        element.AppendChild(attribute14);

                        //CellVoltage1
                        XmlElement attribute15 = xDoc.CreateElement("attribute");
                        attribute15.SetAttribute("name", "CellVoltage1");
                        setAttribute(attribute15, data.CellVoltage1);
                        element.AppendChild(attribute15);

                        //CellVoltage2
                        XmlElement attribute16 = xDoc.CreateElement("attribute");
                        attribute16.SetAttribute("name", "CellVoltage2");
                        setAttribute(attribute16, data.CellVoltage2);
                        element.AppendChild(attribute16);

                        //CellVoltage3
                        XmlElement attribute17 = xDoc.CreateElement("attribute");
                        attribute17.SetAttribute("name", "CellVoltage3");
                        setAttribute(attribute17, data.CellVoltage3);
                        element.AppendChild(attribute17);

                        //CellVoltage4
                        XmlElement attribute18 = xDoc.CreateElement("attribute");
                        attribute18.SetAttribute("name", "CellVoltage4");
                        setAttribute(attribute18, data.CellVoltage4);
                        element.AppendChild(attribute18);

                        //BatteryACPower
                        XmlElement attribute19 = xDoc.CreateElement("attribute");
                        attribute19.SetAttribute("name", "BatteryACPower");
                        setAttribute(attribute19, data.BatteryACPower);
                        element.AppendChild(attribute19);

                        //BatterySupportedCount
                        XmlElement attribute20 = xDoc.CreateElement("attribute");
                        attribute20.SetAttribute("name", "BatterySupportedCount");
                        setAttribute(attribute20, data.BatterySupportedCount);
                        element.AppendChild(attribute20);

                        //SerialNumber
                        XmlElement attribute21 = xDoc.CreateElement("attribute");
                        attribute21.SetAttribute("name", "SerialNumber");
                        setAttribute(attribute21, data.SerialNumber);
                        element.AppendChild(attribute21);

                        //SatId
                        XmlElement attribute22 = xDoc.CreateElement("attribute");
                        attribute22.SetAttribute("name", "satId");
                        setAttribute(attribute22, data.SatId);
                        element.AppendChild(attribute22);

                        //ManufacturedOn
                        XmlElement attribute23 = xDoc.CreateElement("attribute");
                        attribute23.SetAttribute("name", "ManufactureDate");
                        setAttribute(attribute23, data.ManufactureDate);
                        element.AppendChild(attribute23);

                        //SubTable
                        XmlElement attribute24 = xDoc.CreateElement("attribute");
                        attribute24.SetAttribute("name", "SubTable");
                        // SubTable is written in both branches, so it appears for every non-null
                        // record.
                        setAttribute(attribute24, data.SubTable);
                        element.AppendChild(attribute24);

                        //inWarranty
                        XmlElement attribute25 = xDoc.CreateElement("attribute");
                        attribute25.SetAttribute("name", "InWarranty");
                        setAttribute(attribute25, data.InWarranty);
                        element.AppendChild(attribute25);

                        //CTNumber
                        XmlElement attribute26 = xDoc.CreateElement("attribute");
                        attribute26.SetAttribute("name", "CTNumber");
                        setAttribute(attribute26, data.CTNumber);
                        element.AppendChild(attribute26);
                    }
                    i++;
                }
            }

            // The stamp has one-second resolution and the file name has no other varying part, so
            // two saves in the same second go to the same path and the later replaces the earlier.
            string time = getDateTimeStamp();
            // Creates the folder and any missing parents; has no effect when it already exists, so
            // it can run on every save.
            Directory.CreateDirectory(applicationLog + @"BatteryCheck");
            // Save writes with the UTF-8 declaration at the top; e.g. a run at 14:05:09 local time
            // gives a file name ending in 140509.xml.
            xDoc.Save(applicationLog + @"BatteryCheck\" + time + ".xml");
        }

        /// <summary>
        /// Requires the payload root to exist and a LaunchPoint entry in
        /// Application.Current.Properties; a missing entry comes back null and calling ToString on
        /// it throws.
        /// </summary>
        private void addBCSessionTrackingInfo(XmlDocument xDoc)
        {
            XmlNode payload = xDoc.SelectSingleNode("payload");
            XmlElement session = xDoc.CreateElement("session-tracking-info");
            session.SetAttribute("appName", "BatteryCheck70");
            payload.AppendChild(session);

            // Launch Location
            XmlElement launch = xDoc.CreateElement("attribute");
            launch.SetAttribute("name", "LaunchPoint");
            launch.SetAttribute("value", Application.Current.Properties["LaunchPoint"].ToString());
            session.AppendChild(launch);

            // Launch Time
            DateTime time = DateTime.UtcNow;
            // One captured UTC instant supplies both start and end. Invariant culture keeps the
            // separators as / and :, and the letters UTC are copied literally because none of them
            // is a format specifier.
            XmlElement start = xDoc.CreateElement("attribute");
            start.SetAttribute("name", "start");
            start.SetAttribute("value", time.ToString(@"MM/dd/yyyy HH:mm:ss UTC",
                                                CultureInfo.InvariantCulture));
            session.AppendChild(start);

            XmlElement end = xDoc.CreateElement("attribute");
            end.SetAttribute("name", "end");
            end.SetAttribute("value", time.ToString(@"MM/dd/yyyy HH:mm:ss UTC",
                                     CultureInfo.InvariantCulture));
            session.AppendChild(end);

            // Lowercases the UI culture name, maps it to a fixed regional culture and takes its
            // LCID; e.g. en-GB becomes en-gb, then en-US, then 1033, which {0:x4} writes as 0409,
            // while fr-CA ends as 040c because x gives lowercase hex padded to four digits.
            var local_culture = getLocaleName(System.Globalization.CultureInfo.CurrentUICulture.Name.ToLower());
            var culture = getLCID(local_culture);
            XmlElement locale = xDoc.CreateElement("attribute");
            locale.SetAttribute("name", "offerlocale");
            locale.SetAttribute("value", string.Format("{0:x4}", culture));
            session.AppendChild(locale);
        }

        /// <summary>
        /// Calls getSysInformation first so the static product fields hold current values, then
        /// writes them under one Product element.
        /// </summary>
        private void addBCProductInfo(XmlDocument xDoc)
        {
            XmlNode payload = xDoc.SelectSingleNode("payload");
            XmlElement element = xDoc.CreateElement("element");
            element.SetAttribute("name", "Product");
            element.SetAttribute("type", "Description");
            element.SetAttribute("sequence-id", "0");
            payload.AppendChild(element);

            getSysInformation();
            //serial number
            XmlElement attribute = xDoc.CreateElement("attribute");
            attribute.SetAttribute("name", "SerialNumber");
            // Only characters four to eight of the BIOS serial are written: Skip(3).Take(5) turns
            // ABCDEFGHIJ into DEFGH, ABCDEF into DEF, and a serial of three or fewer characters
            // into an empty value.
            attribute.SetAttribute("value", string.Concat(SerialNumber.Skip(3).Take(5)));
            element.AppendChild(attribute);
            //product nummber
            XmlElement attribute1 = xDoc.CreateElement("attribute");
            attribute1.SetAttribute("name", "ProductNumber");
            // Product values bypass setAttribute, so an empty string left by a failed WMI query is
            // written as it is, not as NA.
            attribute1.SetAttribute("value", ProductNumber);
            element.AppendChild(attribute1);
            //product name
            XmlElement attribute2 = xDoc.CreateElement("attribute");
            attribute2.SetAttribute("name", "ProductName");
            attribute2.SetAttribute("value", ProductName);
            element.AppendChild(attribute2);
            //product version number
            XmlElement attribute3 = xDoc.CreateElement("attribute");
            attribute3.SetAttribute("name", "ASLVersion");
            attribute3.SetAttribute("value", ProductVersion);
            element.AppendChild(attribute3);
        }

       
        /// <summary>
        /// Returns the Windows locale identifier of the named culture; any failure to build the
        /// culture, such as an unknown or null name, falls back to 0x409, the en-US identifier.
        /// </summary>
        public static Int32 getLCID(string culture)
        {
            try
            {
                System.Globalization.CultureInfo info = new System.Globalization.CultureInfo(culture);
                return info.LCID;
            }
            catch
            {
                return 0x409;
            }
        }

        /// <summary>
        /// Expects lowercase input, because the pt-br, zh-hk and zh-tw checks are exact matches; an
        /// empty string or any unlisted language gives en-US. Only the first two characters pick
        /// the case, so a one-character name makes Substring throw.
        /// </summary>
        public static string getLocaleName(string strName)
        {
            if (strName != "")
            {
                switch (strName.Substring(0, 2))
                {
                    case "ar":
                        return "ar-SA";
                    case "bg":
                        return "bg-BG";
                    case "ca":
                        return "ca-ES"; // Catalan
                    case "pt":
                        // Only the exact name pt-br maps to Brazil; pt-pt, pt-ao or bare pt all
                        // give pt-PT.
                        return strName == "pt-br" ? "pt-BR" : "pt-PT";  // Portugese(Brazil)
                    case "cs":
                        return "cs-CZ";
                    case "da":
                        return "da-DK";
                    case "et":
                        return "et-EE";
                    case "nl":
                        return "nl-NL";
                    case "en":
                        return "en-US";
                    case "fi":
                        return "fi-FI";
                    case "fr":
                        return "fr-FR";
                    case "de":
                        return "de-DE";
                    case "el":
                        return "el-GR";
                    case "he":
                        return "he-IL";
                    case "hu":
                        return "hu-HU";
                    case "it":
                        return "it-IT";
                    case "ja":
                        return "ja-JP";
                    case "ko":
                        return "ko-KR";
                    case "lt":
                        return "lt-LT";
                    case "lv":
                        return "lv-LV";
                    case "nb":
                        return "nb-NO";
                    // no, nb and nn all resolve to nb-NO.
                    case "no":
                        return "nb-NO"; // Norwegian(Bokmål)
                    case "nn":
                        return "nb-NO";  // Norwegian(Bokmål)
                    case "pl":
                        return "pl-PL";
                    case "ro":
                        return "ro-RO";
                    case "ru":
                        return "ru-RU";
                    case "sk":
                        return "sk-SK";
                    case "sl":
                        return "sl-SI";
                    case "sr":
                        return "sr-BA";
                    case "zh":
                        // zh-hk and zh-tw keep their own codes; everything else, including zh-cn,
                        // zh-sg and bare zh, becomes zh-CN.
                        return strName != "zh-cn" ? strName == "zh-hk" ? "zh-HK" :
                            strName == "zh-tw" ? "zh-TW" : "zh-CN" : "zh-CN"; // CN(simplified vs traditinal)
                    case "es":
                        return "es-ES";
                    case "sv":
                        return "sv-SE";
                    case "th":
                        return "th-TH";
                    case "tr":
                        return "tr-TR";
                    case "uk":
                        return "uk-UA";
                    case "hr":
                        return "hr-HR";
                    default:
                        return "en-US";
                }
            }
            return "en-US";
        }
        #endregion log

        #region Wmi
        /// <summary>
        /// Runs two queries through csSettings.wmiCall: SKU and product name from
        /// MS_SystemInformation with "wmi", and serial number from Win32_BIOS with "cimv2". With
        /// several rows the last one wins, and with none the fields keep their earlier values. Any
        /// exception, including a null property meeting ToString, resets all three fields to empty
        /// strings, even those already read.
        /// </summary>
        public static void getSysInformation()
        {
            csSettings clsSettings = new csSettings();
            try
            {
                var results = clsSettings.wmiCall("wmi", "Select * from MS_SystemInformation");
                foreach (ManagementObject queryObj in results)
                {
                    productNumber = queryObj["SystemSKU"].ToString();
                    productName = queryObj["SystemProductName"].ToString();
                }
                var results2 = clsSettings.wmiCall("cimv2", "Select * from Win32_BIOS");
                foreach (ManagementObject queryObj in results2)
                {
                    serialNumber = queryObj["SerialNumber"].ToString();
                }
            }
            catch
            {
                serialNumber = "";
                productNumber = "";
                productName = "";
            }
        }
        #endregion wmi

        #region Date funcs
        /// <summary>
        /// Returns local time: a DateTime passed to Convert.ToDateTime comes back unchanged
        /// whatever the provider, so the file name uses local time while the session times are UTC.
        /// </summary>
        public static DateTime getCurrentDate()
        {
            return Convert.ToDateTime(DateTime.Now, new System.Globalization.CultureInfo("en-US"));
        }

        /// <summary>
        /// Twelve digits with no separators, usable directly in a file name: two-digit year, month
        /// and day, then the 24-hour hour, minute and second.
        /// </summary>
        public static string getDateTimeStamp()
        {
            return getCurrentDate().ToString("yyMMddHHmmss");
        }
        #endregion Date funcs
    }

    /// <summary>
    /// Holds one battery's readings as strings, with no validation or conversion; logBCData reads
    /// them and writes null or empty values as NA.
    /// </summary>
    class internalBatteryData
    {
        private string instance;
        private string healthStatus;
        private string testResult;
        private string designCapacity;
        private string fullChargeCapicity;
        private string remainingCapacity;
        private string storageCapacity;
        private string maxError;
        private string cycleCount;
        private string temperature;
        private string terminalVoltage;
        private string current;
        private string designVoltage;
        private string batteryManufactureName;
        private string status;
        private string cellVoltage1;
        private string cellVoltage2;
        private string cellVoltage3;
        private string cellVoltage4;
        private string batteryACPower;
        private string batterySupportedCount;
        private string serialNumber;
        private string satId;
        private string manufactureDate;
        private string source;
        private string table;
        private string subTable;
        private string inWarranty;
        private string warrantyID;
        private string ctNumber;

        /// <summary>
        /// Appended to Battery to name this record's element, e.g. 1 gives Battery1.
        /// </summary>
        public string Instance
        {
            get { return this.instance; }
            set { this.instance = value; }
        }

        public string HealthStatus
        {
            get { return this.healthStatus; }
            set { this.healthStatus = value; }
        }

        /// <summary>
        /// Read by logBCData as hexadecimal text to choose between the short and the full report
        /// branch.
        /// </summary>
        public string TestResult
        {
            get { return this.testResult; }
            set { this.testResult = value; }
        }

        public string DesignCapacity
        {
            get { return this.designCapacity; }
            set { this.designCapacity = value; }
        }

        /// <summary>
        /// Written to the report under the name FullChargeCapacity.
        /// </summary>
        public string FullChargeCapicity
        {
            get { return this.fullChargeCapicity; }
            set { this.fullChargeCapicity = value; }
        }

        public string RemainingCapacity
        {
            get { return this.remainingCapacity; }
            set { this.remainingCapacity = value; }
        }

        public string StorageCapacity
        {
            get { return this.storageCapacity; }
            set { this.storageCapacity = value; }
        }

        public string MaxError
        {
            get { return this.maxError; }
            set { this.maxError = value; }
        }

        public string CycleCount
        {
            get { return this.cycleCount; }
            set { this.cycleCount = value; }
        }

        public string Temperature
        {
            get { return this.temperature; }
            set { this.temperature = value; }
        }

        public string TerminalVoltage
        {
            get { return this.terminalVoltage; }
            set { this.terminalVoltage = value; }
        }

        public string Current
        {
            get { return this.current; }
            set { this.current = value; }
        }

        public string DesignVoltage
        {
            get { return this.designVoltage; }
            set { this.designVoltage = value; }
        }

        public string BatteryManufactureName
        {
            get { return this.batteryManufactureName; }
            set { this.batteryManufactureName = value; }
        }

        public string Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public string CellVoltage1
        {
            get { return this.cellVoltage1; }
            set { this.cellVoltage1 = value; }
        }

        public string CellVoltage2
        {
            get { return this.cellVoltage2; }
            set { this.cellVoltage2 = value; }
        }

        public string CellVoltage3
        {
            get { return this.cellVoltage3; }
            set { this.cellVoltage3 = value; }
        }

        public string CellVoltage4
        {
            get { return this.cellVoltage4; }
            set { this.cellVoltage4 = value; }
        }

        public string BatteryACPower
        {
            get { return this.batteryACPower; }
            set { this.batteryACPower = value; }
        }

        public string BatterySupportedCount
        {
            get { return this.batterySupportedCount; }
            set { this.batterySupportedCount = value; }
        }

        public string SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        public string SatId
        {
            get { return this.satId; }
            set { this.satId = value; }
        }

        public string ManufactureDate
        {
            get { return this.manufactureDate; }
            set { this.manufactureDate = value; }
        }

        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        public string Table
        {
            get { return this.table; }
            set { this.table = value; }
        }

        /// <summary>
        /// The one reading written in both report branches.
        /// </summary>
        public string SubTable
        {
            get { return this.subTable; }
            set { this.subTable = value; }
        }

        public string InWarranty
        {
            get { return this.inWarranty; }
            set { this.inWarranty = value; }
        }

        public string WarrantyID
        {
            get { return this.warrantyID; }
            set { this.warrantyID = value; }
        }

        /// <summary>
        /// Written as the CTNumber attribute, the last one in the full branch.
        /// </summary>
        public string CTNumber
        {
            get { return this.ctNumber; }
            set { this.ctNumber = value; }
        }
    }
}

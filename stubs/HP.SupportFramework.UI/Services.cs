// Stand-in for the vendor's Support Framework (not the vendor's code): warranty data read where the
// vendor's installation keeps it, report recorded locally, feedback program, file and process services.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.SupportFramework.Common.AppProperties;
using IXVEVO.SupportFramework.Common.Security;
using Microsoft.Win32;

namespace IXVEVO.SupportFramework.HPSFWarranty
{
    public class HPWarranty
    {
        public enum WarrantyCategory { HPSFBC_APP }

        /// <summary> The user's warranty opt-in: 1 once given, 0 until then. </summary>
        public static int WarrantyOptin
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\MellaDor\HPActiveSupport\HPSF\Warranty"))
                {
                    return Convert.ToInt32(key?.GetValue("WarrantyOptin") ?? 0);
                }
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\MellaDor\HPActiveSupport\HPSF\Warranty"))
                {
                    key.SetValue("WarrantyOptin", value, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary> The warranty start date (Born_On_Date, yyyyMMdd); 00010101 where none is recorded. </summary>
        public static string GetWarrantyStartDate()
        {
            return GetWarrantyDate(WarrantyCategory.HPSFBC_APP).ToString("yyyyMMdd");
        }

        public static DateTime GetWarrantyDate(WarrantyCategory category)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\" + SharedCommon.Set64BitPath() + @"MellaDor\HPActiveSupport\HPSF\Warranty"))
                {
                    return DateTime.ParseExact((string)key.GetValue("Born_On_Date"), "yyyyMMdd", null);
                }
            }
            catch
            {
                return new DateTime(1, 1, 1);
            }
        }

        /// <summary> Days left until the entitlement's OverallWarrantyEndDate; 0 where it is unknown or past. </summary>
        public static int GetServiceRemainDays()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\MellaDor\Hp Support Framework\Warranty\entitlement.xml");
                DateTime end = DateTime.Parse(doc.SelectSingleNode("/EsReply/CombinedUnitEntitlement/OverallWarrantyEndDate").InnerText);
                return Math.Max(0, (end.Date - DateTime.Today).Days);
            }
            catch
            {
                return 0;
            }
        }
    }
}

namespace IXVEVO.SupportFramework.HPSFReporting
{
    public class BatteryData
    {
        public string BatteryACPower { get; set; }
        public string BatteryManufactureName { get; set; }
        public string BatterySupportedCount { get; set; }
        public string CellVoltage1 { get; set; }
        public string CellVoltage2 { get; set; }
        public string CellVoltage3 { get; set; }
        public string CellVoltage4 { get; set; }
        public string CTNumber { get; set; }
        public string Current { get; set; }
        public string CycleCount { get; set; }
        public string DesignCapacity { get; set; }
        public string DesignVoltage { get; set; }
        public string FullChargeCapicity { get; set; }
        public string Instance { get; set; }
        public string InWarranty { get; set; }
        public string ManufactureDate { get; set; }
        public string MaxError { get; set; }
        public string RemainingCapacity { get; set; }
        public string SatId { get; set; }
        public string SerialNumber { get; set; }
        public string Status { get; set; }
        public string StorageCapacity { get; set; }
        public string SubTable { get; set; }
        public string Temperature { get; set; }
        public string TerminalVoltage { get; set; }
        public string TestResult { get; set; }
    }

    /// <summary> The vendor's report upload is a server that is not rebuilt: the report is recorded locally. </summary>
    public class Reporting
    {
        public string ProductVersion { get; set; }
        public string BCNameOverride { get; set; }

        public void sendReport(BatteryData[] data, int launchCode)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MellaDor\HP Support Framework\Logs\Reporting\";
            Directory.CreateDirectory(folder);
            using (StreamWriter writer = new StreamWriter(folder + (BCNameOverride ?? "PRITEVEL") + "_" + ProductVersion + "_" + launchCode + ".xml"))
            {
                new XmlSerializer(typeof(BatteryData[])).Serialize(writer, data);
            }
        }
    }
}

namespace IXVEVO.SupportFramework
{
    public enum CFLaunchFlag { CF_CONSUMER }

    /// <summary> The vendor's feedback program: offered and started only where it is installed and signed. </summary>
    public class CustomerFeedback
    {
        private static string ProgramPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\MellaDor\HP Customer Feedback\HPCF.exe";
                if (!File.Exists(path))
                    path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\MellaDor\HP Customer Feedback\HPCF.exe";
                return File.Exists(path) && Validation.VerifyHPSignature(path) ? path : null;
            }
        }

        public bool ShowFeedbackPrompt(string appName)
        {
            return ProgramPath != null;
        }

        public void LaunchCustomerFeedback(CFLaunchFlag flag)
        {
            string path = ProgramPath;
            if (path != null)
                Process.Start(path, flag.ToString());
        }
    }
}

namespace IXVEVO.SupportFramework.ServiceManager.Interfaces
{
    public class ServiceInterface
    {
        public static ServiceInterface Instance { get; } = new ServiceInterface();

        private static readonly string SupportData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MellaDor\HP Support Framework\";

        /// <summary> "1" in high contrast, else "0". </summary>
        public string GetSysColor()
        {
            return SystemInformation.HighContrast ? "1" : "0";
        }

        public void deleteTestFile()
        {
            Delete(@"Resources\Temp\Battery.xml");
        }

        public void deleteLightHouseFile()
        {
            Delete(@"Logs\Application\BatteryCheck\BCROut.xml");
        }

        public void deleteObjectAPIFile()
        {
            Delete(@"Resources\Temp\PRITEVELObjectFile.xml");
        }

        private static void Delete(string file)
        {
            if (File.Exists(SupportData + file))
                File.Delete(SupportData + file);
        }

        public void KillBatteryTest()
        {
            foreach (Process process in Process.GetProcessesByName("BatteryTest"))
                process.Kill();
        }
    }
}

namespace IXVEVO.SupportFramework.ServiceManager.Utilities
{
    public class ServerCertificateValidationScope
    {
        /// <summary> Accepts only a certificate with no policy errors. </summary>
        public bool ValidateSSLCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
    }
}

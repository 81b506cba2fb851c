using System;
using System.IO;
using System.Linq;

namespace PRITEVEL.Tests
{
    /// <summary> Writes results files in the form BatteryTest.exe leaves them (Battery.xml). </summary>
    static class ResultsFile
    {
        /// <summary>
        /// The reader goes by position within each group: p[1] is full charge capacity, p[4] cycle
        /// count, p[14] serial, p[16] CT number, v[1] warranty type, v[9] charge capacity, v[16]
        /// design cycles.
        /// </summary>
        public static string Result(int instance, int devicesSupported, int resultCode, int warrantyType = 1, string serial = "")
        {
            string[] r = { "2026/12/01", "Battery", devicesSupported.ToString(), devicesSupported.ToString(), instance.ToString(), resultCode.ToString(), "12" };
            string[] p = { "5000", "4500", "3000", "1", "40", "30", "12000", "1200", "11100", "224", "3700", "3700", "3700", "", serial, "Maker", "6CT1" };
            string[] v = { (instance + 1).ToString(), warrantyType.ToString(), "1", devicesSupported.ToString(), devicesSupported.ToString(),
                           "true", "true", "false", "true", "90", "false", "false", "false", "false", "true", "80", "1000", "0", "Not supported" };
            return "<result instance=\"" + instance + "\">" + Elements("r", r) + Elements("p", p) + Elements("v", v) + "</result>";
        }

        public static string Write(params string[] results)
        {
            // Each call writes a new temporary file, so tests never share one.
            string path = Path.Combine(Path.GetTempPath(), "Battery_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<?xml version=\"1.0\"?><BatteryTest>" + string.Concat(results) + "</BatteryTest>");
            return path;
        }

        private static string Elements(string name, string[] values)
        {
            // Values are inserted without XML escaping, so they must not contain markup
            // characters.
            return string.Concat(values.Select(value => "<" + name + ">" + value + "</" + name + ">"));
        }
    }
}

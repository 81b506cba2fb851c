/*
 * Appends timestamped lines to a text log under the expanded %programdata% folder, but only while
 * a registry flag enables logging. DetectLogging runs on every write and on deletion. It reads a
 * Log value under HKLM and inserts Wow6432Node into the key path when set64BitPath finds a 64-bit
 * system. The log directory must exist before addEntry runs; deleteLogFile or createLogDirectory
 * makes sure of that.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Management;

namespace PRITEVEL
{
    class LogWriter
    {
        private static string programdatadir	 = System.Environment.ExpandEnvironmentVariables("%programdata%");
        private static string strHPSFupdaterPath = programdatadir + "\\MellaDor\\HP Support Framework\\Resources\\Temp";
        private static string strInstallLogFilePath = strHPSFupdaterPath + "\\Logs";
        private StreamWriter sw;
        private string strInstallLogFile = strInstallLogFilePath + "\\PRITEVELLogFile.txt";


        internal LogWriter()
        {
        }

        /// <summary>
        /// With logging enabled, this removes the previous log so a run starts with an empty file,
        /// or creates the folder if it is absent. Every exception is swallowed.
        /// </summary>
        internal void deleteLogFile()
        {
            try
            {
                if (DetectLogging())
                {
                    if (Directory.Exists(strInstallLogFilePath))
                    {
                        if (File.Exists(strInstallLogFile))
                        {
                            File.Delete(strInstallLogFile);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(strInstallLogFilePath);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates the folder whatever the registry flag says.
        /// </summary>
        internal void createLogDirectory()
        {
            try
            {
                if (!Directory.Exists(strInstallLogFilePath))
                {
                    Directory.CreateDirectory(strInstallLogFilePath);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the file in append mode for each entry and disposes it at once. Exceptions here
        /// are not caught, so a missing directory reaches the caller.
        /// </summary>
        internal void addEntry(string text)
        {
            if (DetectLogging())
            {
                using (sw = new StreamWriter(strInstallLogFile, true))
                {
                    DateTime localDate = Convert.ToDateTime(DateTime.Now, new System.Globalization.CultureInfo("en-US"));
                    // The timestamp follows the current culture's format, because ToString gets no
                    // provider.
                    sw.WriteLine("[" + localDate.ToString() + "] - " + text);
                }
            }
        }
                
        internal void commit()
        {
        }

        /// <summary>
        /// Returns true when the Log string contains "true" in any letter case, such as "True"; a
        /// value like "1" gives false. A missing key makes OpenSubKey return null and GetValue then
        /// throws; that exception, like a non-string value, ends in false.
        /// </summary>
        internal bool DetectLogging()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine;
                string subKey = "Software\\" + set64BitPath() + "MellaDor\\HPHCTest";
                string regValue = null;

                RegistryKey logKey = rk.OpenSubKey(subKey);
                regValue = (string)logKey.GetValue("Log");
                logKey.Close();
                if (regValue == null)
                {
                    return false;
                }
                else if (regValue.ToLower().Contains("true"))
                {
                    return true;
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
        internal string set64BitPath()
        {
            try
            {
                string Path = "";
                if (is64BitSystem())
                {
                    Path = "Wow6432Node\\"; //if 64bit, set to Wow6432Node
                }
                return Path;
            }
            catch
            {
                return "";
            }
        }

        internal bool is64BitSystem()
        {
            // A SysWOW64 folder exists only on 64-bit Windows, so finding this file there marks
            // the system as 64-bit.
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\syswow64\notepad.exe"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

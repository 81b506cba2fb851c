using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Xml.Serialization;

namespace IXVEVO.SupportFramework.Common.Utilities
{
    public class CustomProtocol
    {
        public static string DebugLog {
            get {
                string retItem = CustomProtocol.debugLog + DateTime.Now.ToString() + ": " + "---CustomProtocol logging end---";
                CustomProtocol.debugLog = null;
                return retItem;
            }
        }
        private static string debugLog;
        private static void LogInternal(string msg) {
            if (CustomProtocol.debugLog == null) {
                CustomProtocol.debugLog = "---CustomProtocol logging begin---\r\n";
            }
            CustomProtocol.debugLog = CustomProtocol.debugLog + DateTime.Now.ToString() + ": " + "\t" + msg + "\r\n";
        }

        private static void disableOpenWarning(string regPath) {
            try {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(regPath, true);

                if (registryKey == null) {
                    registryKey = Registry.LocalMachine.CreateSubKey(regPath);
                }

                registryKey.SetValue("WarnOnOpen", 0, RegistryValueKind.DWord);
                registryKey.Close();
            } catch (Exception e) {
                LogInternal(String.Format("exception in method disableOpenWarning: {0}", e.Message));
            }
        }

        private static void AddOrRemoveSecurityWarningKey(string regPath, string exePath, bool addKey) {
            try {
                string name = exePath.Substring(exePath.LastIndexOf("\\") + 1);
                string appPath = exePath.Substring(0, exePath.LastIndexOf("\\"));

                using (RegistryKey securityWarningKey = Registry.LocalMachine.OpenSubKey(regPath, true)) {
                    string tempSubKey = null;
                    RegistryKey subKey = null;

                    bool foundPolicyKey = false;
                    foreach (string key in securityWarningKey.GetSubKeyNames()) {
                        tempSubKey = key;
                        subKey = Registry.LocalMachine.OpenSubKey(regPath + "\\" + tempSubKey);
                        if (subKey != null && subKey.GetValue("AppName", String.Empty).ToString() == name) {
                            LogInternal("Elevation key exists at " + regPath + "\\" + tempSubKey);
                            foundPolicyKey = true;
                            break;
                        }
                        if (subKey != null) subKey.Close();
                    }

                    if (foundPolicyKey) {
                        if (addKey) {
                            subKey.Close();
                            subKey = Registry.LocalMachine.OpenSubKey(regPath + "\\" + tempSubKey, true);
                        }
                    } else if (addKey) {
                        LogInternal("Elevation key didnt exist, so creating new one");
                        tempSubKey = "{" + Guid.NewGuid().ToString() + "}";
                        subKey = Registry.LocalMachine.CreateSubKey(regPath + "\\" + tempSubKey);
                    }

                    if (subKey != null && (foundPolicyKey || addKey)) {
                        if (addKey) {
                            LogInternal("Setting app settings at " + regPath + "\\" + tempSubKey);
                            subKey.SetValue("AppName", name);
                            subKey.SetValue("AppPath", appPath);
                            subKey.SetValue("Policy", 3, RegistryValueKind.DWord);
                            subKey.Close();
                        } else {
                            LogInternal("Deleting elevation key from " + regPath + "\\" + tempSubKey);
                            subKey.Close();
                            securityWarningKey.DeleteSubKeyTree(tempSubKey);
                        }
                    }
                }
            } catch (Exception e) {
                LogInternal(String.Format("exception in method AddOrRemoveSecurityWarningKey: {0}", e.Message));
            }
        }

        public static bool RegisterUrlProtocol(string UrlProtocol, string exePath) {
            try {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(UrlProtocol, true);

                if (null == key) {
                    key = Registry.ClassesRoot.CreateSubKey(UrlProtocol);
                }

                key.SetValue("", "URL: " + UrlProtocol + " Protocol");
                key.SetValue("URL Protocol", "");
                RegistryKey protocolKey = key;
                key = key.CreateSubKey(@"shell\open\command");
                protocolKey.Close();
                key.SetValue("", "\"" + exePath + "\" \"%1\"");
                if (key != null) key.Close();

                //disable open warning
                disableOpenWarning("Software\\Microsoft\\Internet Explorer\\ProtocolExecute\\" + UrlProtocol);
                if (Is64Bit()) {
                    disableOpenWarning("Software\\Wow6432Node\\Microsoft\\Internet Explorer\\ProtocolExecute\\" + UrlProtocol);
                }

                //resolve launch path/AppSettings
                AddOrRemoveSecurityWarningKey("Software\\Microsoft\\Internet Explorer\\Low Rights\\ElevationPolicy", exePath, true);
                if (Is64Bit()) {
                    AddOrRemoveSecurityWarningKey("Software\\Wow6432Node\\Microsoft\\Internet Explorer\\Low Rights\\ElevationPolicy", exePath, true);
                }

                return true;
            } catch (Exception e) {
                LogInternal("RegisterUrlProtocol error: " + e.Message);
            }
            return false;
        }

        public static void UnregisterUrlProtocol(string UrlProtocol, string exePath) {
            try {
                Registry.ClassesRoot.DeleteSubKeyTree(UrlProtocol);
                Registry.LocalMachine.DeleteSubKeyTree("Software\\Microsoft\\Internet Explorer\\ProtocolExecute\\" + UrlProtocol);
                if (Is64Bit()) {
                    Registry.LocalMachine.DeleteSubKeyTree("Software\\Wow6432Node\\Microsoft\\Internet Explorer\\ProtocolExecute\\" + UrlProtocol);
                }

                //erase launch path/AppSettings
                AddOrRemoveSecurityWarningKey("Software\\Microsoft\\Internet Explorer\\Low Rights\\ElevationPolicy", exePath, false);
                if (Is64Bit()) {
                    AddOrRemoveSecurityWarningKey("Software\\Wow6432Node\\Microsoft\\Internet Explorer\\Low Rights\\ElevationPolicy", exePath, false);
                }

                ClearFirefox("\"" + UrlProtocol + "\"");
            } catch (Exception e) {
                LogInternal("UnregisterUrlProtocol error: " + e.Message);
            }
        }

        public static bool Is64Bit() {
            return File.Exists(Path.GetPathRoot(Environment.SystemDirectory) + @"windows\syswow64\notepad.exe");
        }

        private static void ClearFirefox(string customProtocol) {
            try {
                string strHandlersPath = GetHandlersPath();
                if (File.Exists(strHandlersPath)) {
                    string strContent = File.ReadAllText(strHandlersPath);
                    if (!string.IsNullOrEmpty(strContent)) {
                        int matchIndex = strContent.IndexOf(customProtocol.ToLowerInvariant());
                        if (matchIndex > 0) {
                            int endIndex = -1;
                            for (int i = strContent.IndexOf("{", matchIndex), depth = 0; i > 0 && i < strContent.Length && endIndex < 0; i++) {
                                if (strContent[i] == '{')
                                    depth++;
                                else if (strContent[i] == '}' && --depth == 0)
                                    endIndex = i;
                            }
                            if (endIndex > matchIndex) {
                                if (strContent[matchIndex - 1] == ',')
                                    matchIndex -= 1;
                                else if (strContent[endIndex + 1] == ',')
                                    endIndex += 1;
                                string strProtocolInfo = strContent.Substring(matchIndex, endIndex - matchIndex + 1);
                                strContent = strContent.Replace(strProtocolInfo, "");
                                File.WriteAllText(strHandlersPath, strContent);
                            }
                        }
                    }
                }
            } catch (Exception e) {
                LogInternal("Program - ClearFirefox() - Exception: " + e.Message); ;
            }
        }

        public static string GetHandlersPath() {
            string roamingPath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mozilla");
            if (!Directory.Exists(roamingPath)) {
                return string.Empty;
            }

            string firefoxPath = System.IO.Path.Combine(roamingPath, "firefox");
            if (!Directory.Exists(firefoxPath)) {
                return string.Empty;
            }

            string profilePath = System.IO.Path.Combine(firefoxPath, "profiles.ini");
            if (!File.Exists(profilePath)) {
                return string.Empty;
            }

            string[] strAllLines = File.ReadAllLines(profilePath);
            if (null == strAllLines || strAllLines.Length == 0) {
                return string.Empty;
            }

            for (int i = 0; i < strAllLines.Length; i++) {
                string strLineInfo = strAllLines[i];
                if (string.IsNullOrEmpty(strLineInfo))
                    continue;

                if (strLineInfo.Contains("Path=")) {
                    string strUserPath = strLineInfo.Split(new string[] { "=" }, StringSplitOptions.None)[1];
                    string strHandlerPath = System.IO.Path.Combine(System.IO.Path.Combine(firefoxPath, strUserPath), "handlers.json");
                    if (File.Exists(strHandlerPath)) {
                        return strHandlerPath;
                    }
                }
            }

            return string.Empty;
        }

    }
}

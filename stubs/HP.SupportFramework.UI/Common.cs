// Stand-in for the vendor's Support Framework (not the vendor's code): installation paths and
// settings read from the vendor's registry keys, debug log, reflection helper, signature check.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using IXVEVO.SupportFramework.Common.Security;
using Microsoft.Win32;

namespace IXVEVO.SupportFramework.Common.AppProperties
{
    public static class SupportAssistantCommon
    {
        private static string ReadSetting(string subKey, string name)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\" + SharedCommon.Set64BitPath() + @"MellaDor\HPActiveSupport\" + subKey))
                {
                    return key?.GetValue(name) as string;
                }
            }
            catch
            {
                return null;
            }
        }

        public static bool IsBidirectionalLanguage
        {
            get { return UILanguage.StartsWith("ar") || UILanguage.StartsWith("he"); }
        }

        /// <summary> The Support Framework's folder, ending with a backslash. </summary>
        public static string MainAppPath
        {
            get
            {
                string programFiles = Environment.GetFolderPath(SharedCommon.Is64BitSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles);
                return programFiles + @"\MellaDor\HP Support Framework\";
            }
        }

        public static string SolutionsDirectory
        {
            get { return MainAppPath + @"Resources\"; }
        }

        public static string UILanguage
        {
            get
            {
                string lang = ReadSetting("HPHC", "Lang");
                return string.IsNullOrEmpty(lang) ? UILanguageFromThread : lang;
            }
        }

        public static string UILanguageFromThread
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }
    }

    public static class SharedCommon
    {
        public static bool IsNetworkAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        public static bool Is64BitSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public static string Set64BitPath()
        {
            return Is64BitSystem ? @"Wow6432Node\" : "";
        }

        /// <summary> Opens a topic in the vendor's solution viewer, where it is installed. </summary>
        public static void LaunchSolutionViewer(string topic, bool waitForExit)
        {
            string viewer = SupportAssistantCommon.SolutionsDirectory + "HPSFViewer.exe";
            if (File.Exists(viewer) && Validation.VerifyHPSignature(viewer))
            {
                Process process = Process.Start(viewer, topic);
                if (waitForExit)
                    process.WaitForExit();
            }
        }
    }
}

namespace IXVEVO.SupportFramework.Common.Utilities
{
    public static class DebugLog
    {
        public enum IndentType { None, decrement }

        /// <summary> On when the vendor's test key sets Debug to true. </summary>
        public static bool IsDebug
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\" + AppProperties.SharedCommon.Set64BitPath() + @"MellaDor\HPSATest"))
                    {
                        return string.Equals(key?.GetValue("Debug") as string, "true", StringComparison.OrdinalIgnoreCase);
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        public static void LogDebugMessage(string message)
        {
            LogDebugMessage(message, IndentType.None);
        }

        public static void LogDebugMessage(string message, IndentType indent)
        {
            if (!IsDebug)
                return;
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MellaDor\HP Support Framework\Logs\";
                Directory.CreateDirectory(folder);
                File.AppendAllText(folder + "PRITEVELDebug.log", DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
            }
            catch
            {
            }
        }
    }

    public static class DynamicInvoke
    {
        public static object Invoke(string assembly, string className, string member, object[] args, object instance, bool isMethod)
        {
            return Invoke(assembly, className, member, args, instance, isMethod, true);
        }

        /// <summary>
        /// Calls a method, or reads a property, of a class in an assembly given by name or by path
        /// (without ".dll"); with no instance and isStatic false, a new instance is made.
        /// </summary>
        public static object Invoke(string assembly, string className, string member, object[] args, object instance, bool isMethod, bool isStatic)
        {
            Assembly loaded = File.Exists(assembly + ".dll") ? Assembly.LoadFrom(assembly + ".dll") : Assembly.Load(assembly);
            Type type = loaded.GetType(className, true);
            object target = instance ?? (isStatic ? null : Activator.CreateInstance(type));
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            if (isMethod)
                return type.InvokeMember(member, flags | BindingFlags.InvokeMethod, null, target, args);
            return type.InvokeMember(member, flags | BindingFlags.GetProperty, null, target, args);
        }
    }
}

namespace IXVEVO.SupportFramework.Common.Security
{
    public static class Validation
    {
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid action, ref WinTrustData data);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public int Size;
            public string FilePath;
            public IntPtr File;
            public IntPtr KnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public int Size;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public int UIChoice;
            public int RevocationChecks;
            public int UnionChoice;
            public IntPtr FileInfo;
            public int StateAction;
            public IntPtr StateData;
            public IntPtr UrlReference;
            public int ProvFlags;
            public int UIContext;
            public IntPtr SignatureSettings;
        }

        private static readonly Guid VerifyActionGenericV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        /// <summary> True only for a file with a valid Authenticode signature whose signer is the vendor. </summary>
        public static bool VerifyHPSignature(string path)
        {
            IntPtr fileInfo = IntPtr.Zero;
            try
            {
                WinTrustFileInfo file = new WinTrustFileInfo { Size = Marshal.SizeOf(typeof(WinTrustFileInfo)), FilePath = path };
                fileInfo = Marshal.AllocHGlobal(file.Size);
                Marshal.StructureToPtr(file, fileInfo, false);
                WinTrustData data = new WinTrustData
                {
                    Size = Marshal.SizeOf(typeof(WinTrustData)),
                    UIChoice = 2,       // no UI
                    UnionChoice = 1,    // a file
                    FileInfo = fileInfo
                };
                if (WinVerifyTrust(new IntPtr(-1), VerifyActionGenericV2, ref data) != 0)
                    return false;

                return X509Certificate.CreateFromSignedFile(path).Subject.Contains("O=MellaDor");
            }
            catch
            {
                return false;
            }
            finally
            {
                if (fileInfo != IntPtr.Zero)
                    Marshal.FreeHGlobal(fileInfo);
            }
        }
    }
}

using System;
using System.IO;
using IXVEVO.SupportFramework.Common.Utilities;
using Microsoft.Win32;
using Xunit;

namespace PRITEVEL.Tests
{
    public class CustomProtocolTests
    {
        private const string ExePath = @"C:\Tools\app.exe";

        [Fact]
        public void RegisterWritesTheProtocolKeysAndUnregisterRemovesThem()
        {
            string protocol = "pritevel-test-" + Guid.NewGuid().ToString("N");
            try
            {
                CustomProtocol.RegisterUrlProtocol(protocol, ExePath);
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(protocol))
                {
                    Assert.Equal("URL: " + protocol + " Protocol", key.GetValue(""));
                    Assert.Equal("", key.GetValue("URL Protocol"));
                }
                using (RegistryKey command = Registry.ClassesRoot.OpenSubKey(protocol + @"\shell\open\command"))
                {
                    Assert.Equal("\"" + ExePath + "\" %1", command.GetValue(""));
                }

                CustomProtocol.UnregisterUrlProtocol(protocol, ExePath);
                Assert.Null(Registry.ClassesRoot.OpenSubKey(protocol));

                Assert.StartsWith("---CustomProtocol logging begin---", CustomProtocol.DebugLog);
                Assert.DoesNotContain("logging begin", CustomProtocol.DebugLog);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(protocol, false);
            }
        }

        [Fact]
        public void HandlersPathIsFoundThroughFirefoxProfilesIni()
        {
            string config = Path.Combine(Path.GetTempPath(), "pritevel-config-" + Guid.NewGuid().ToString("N"));
            string firefox = Path.Combine(config, "Mozilla", "firefox");
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                Assert.Equal(string.Empty, CustomProtocol.GetHandlersPath());

                Directory.CreateDirectory(Path.Combine(firefox, "Profiles", "abc.default"));
                File.WriteAllLines(Path.Combine(firefox, "profiles.ini"), new[]
                {
                    "[Profile1]", "Name=old", "Path=Profiles/gone.default", "",
                    "[Profile0]", "Name=default", "IsRelative=1", "Path=Profiles/abc.default"
                });
                string handlers = Path.Combine(Path.Combine(firefox, "Profiles/abc.default"), "handlers.json");
                File.WriteAllText(handlers, "{\"schemes\":{}}");

                Assert.Equal(handlers, CustomProtocol.GetHandlersPath());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                Directory.Delete(config, true);
            }
        }
    }
}

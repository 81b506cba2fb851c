using System;
using System.IO;
using System.Reflection;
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
            // A fresh scheme name per run keeps the test off real protocol keys and off keys left
            // by other runs; the finally block removes it.
            string protocol = "pritevel-test-" + Guid.NewGuid().ToString("N");
            try
            {
                CustomProtocol.RegisterUrlProtocol(protocol, ExePath);
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(protocol))
                {
                    Assert.Equal("URL: " + protocol + " Protocol", key.GetValue(""));
                    // The empty "URL Protocol" value is what makes Windows treat the key as a URL
                    // scheme, so it must be present even though it holds nothing.
                    Assert.Equal("", key.GetValue("URL Protocol"));
                }
                using (RegistryKey command = Registry.ClassesRoot.OpenSubKey(protocol + @"\shell\open\command"))
                {
                    // Both the program path and %1 are quoted so a path with spaces and the
                    // incoming URL each stay one argument.
                    Assert.Equal("\"" + ExePath + "\" \"%1\"", command.GetValue(""));
                }

                CustomProtocol.UnregisterUrlProtocol(protocol, ExePath);
                // A null key means unregistering removed the whole tree, shell\open\command
                // included.
                Assert.Null(Registry.ClassesRoot.OpenSubKey(protocol));

                Assert.StartsWith("---CustomProtocol logging begin---", CustomProtocol.DebugLog);
                Assert.DoesNotContain("logging begin", CustomProtocol.DebugLog);
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw when the key is already gone, so
                // cleanup after a passing run does nothing.
                Registry.ClassesRoot.DeleteSubKeyTree(protocol, false);
            }
        }

        private static void CallPrivate(string method, params object[] args)
        {
            // Reaches private static methods; an exception thrown inside arrives wrapped in
            // TargetInvocationException.
            typeof(CustomProtocol).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void UnregisterDeletesOnlyTheElevationPolicyKeyOfItsOwnProgram()
        {
            string policy = @"Software\PRITEVEL-Test-" + Guid.NewGuid().ToString("N") + @"\ElevationPolicy";
            try
            {
                // A sibling entry belonging to another program, which removal must leave alone.
                using (RegistryKey other = Registry.LocalMachine.CreateSubKey(policy + @"\{other}"))
                {
                    other.SetValue("AppName", "other.exe");
                }

                CallPrivate("AddOrRemoveSecurityWarningKey", policy, ExePath, true);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(policy))
                {
                    // Two subkeys are the sibling plus the entry just added.
                    Assert.Equal(2, key.SubKeyCount);
                }

                CallPrivate("AddOrRemoveSecurityWarningKey", policy, ExePath, false);
                // A second removal checks that removing an entry that is already gone neither
                // throws nor touches the sibling.
                CallPrivate("AddOrRemoveSecurityWarningKey", policy, ExePath, false);
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(policy))
                {
                    Assert.Equal(new[] { "{other}" }, key.GetSubKeyNames());
                }
            }
            finally
            {
                // Deletes the random parent of ElevationPolicy, so nothing from the test stays
                // under the machine key.
                Registry.LocalMachine.DeleteSubKeyTree(policy.Substring(0, policy.LastIndexOf('\\')), false);
            }
        }

        [Fact]
        public void FirefoxHandlersAreFoundThroughProfilesIniAndTheProtocolEntryIsCutWhole()
        {
            string config = Path.Combine(Path.GetTempPath(), "pritevel-config-" + Guid.NewGuid().ToString("N"));
            string firefox = Path.Combine(config, "Mozilla", "firefox");
            // Environment variables are process-wide, so the old value is restored in finally to
            // keep other tests unaffected.
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                // With no profiles.ini yet, the result is an empty string, not null.
                Assert.Equal(string.Empty, CustomProtocol.GetHandlersPath());

                Directory.CreateDirectory(Path.Combine(firefox, "Profiles", "abc.default"));
                // The profile listed first points at a folder that does not exist; the expected
                // path shows the second profile, whose folder exists, is used.
                File.WriteAllLines(Path.Combine(firefox, "profiles.ini"), new[]
                {
                    "[Profile1]", "Name=old", "Path=Profiles/gone.default", "",
                    "[Profile0]", "Name=default", "IsRelative=1", "Path=Profiles/abc.default"
                });
                string handlers = Path.Combine(Path.Combine(firefox, "Profiles/abc.default"), "handlers.json");
                File.WriteAllText(handlers, "{\"schemes\":{}}");

                Assert.Equal(handlers, CustomProtocol.GetHandlersPath());

                // The null and the nested object inside the handlers list mean an entry can only
                // be cut whole by matching its braces.
                const string mailto = "\"mailto\":{\"handlers\":[null,{\"name\":\"Mail\",\"uriTemplate\":\"https://mail.example/?to=%s\"}]}";
                const string own = "\"pritevel-test\":{\"action\":2,\"handlers\":[{\"name\":\"app\",\"path\":\"C:\\\\Tools\\\\app.exe\"}]}";
                File.WriteAllText(handlers, "{\"schemes\":{" + own + "," + mailto + "}}");
                CallPrivate("ClearFirefox", "\"pritevel-test\"");
                Assert.Equal("{\"schemes\":{" + mailto + "}}", File.ReadAllText(handlers));

                // With the own entry last, the comma before it has to go as well as the entry.
                File.WriteAllText(handlers, "{\"schemes\":{" + mailto + "," + own + "}}");
                CallPrivate("ClearFirefox", "\"pritevel-test\"");
                Assert.Equal("{\"schemes\":{" + mailto + "}}", File.ReadAllText(handlers));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                Directory.Delete(config, true);
            }
        }
    }
}

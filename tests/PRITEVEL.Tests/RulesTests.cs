using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using PRITEVEL.ViewModel;
using Xunit;

namespace PRITEVEL.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("not the password")]
        [InlineData(null)]
        public void ServiceModeRefusesAWrongOrEmptyPassword(string password)
        {
            // null is checked alongside a wrong text, so an empty entry is refused without
            // throwing.
            Assert.False(new ServiceModeVM { UserInputText = password }.passwordCorrect());
        }

        [Theory]
        [InlineData("pt-br", "pt-BR")]
        [InlineData("pt-pt", "pt-PT")]
        [InlineData("zh-tw", "zh-TW")]
        [InlineData("zh-hk", "zh-HK")]
        [InlineData("zh-sg", "zh-CN")]
        [InlineData("nn-no", "nb-NO")]
        [InlineData("ca-es", "ca-ES")]
        [InlineData("xx-yy", "en-US")]
        [InlineData("", "en-US")]
        public void LogLocaleNameHandlesItsSpecialCases(string uiCulture, string locale)
        {
            Assert.Equal(locale, BCLogging.getLocaleName(uiCulture));
        }

        [Fact]
        public void LanguageKeyCountsOnlyWithALangValue()
        {
            csSettings settings = new csSettings();
            // The path is built with the same set64BitPath call the code under test uses, so both
            // look at the same key.
            string hphc = "Software\\" + settings.set64BitPath() + "MellaDor\\HPActiveSupport\\HPHC";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(hphc))
                {
                    // The key exists but holds no Lang value yet, which must still count as
                    // absent.
                    Assert.False(settings.TestExistanceLangRegistryKeyValue());
                    key.SetValue("Lang", "de-DE");
                    Assert.True(settings.TestExistanceLangRegistryKeyValue());
                }
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(hphc, false);
            }
        }

        [Fact]
        public void LogProductInfoIsWrittenWhenTheSystemSerialIsBlank()
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml("<payload/>");
            // The private instance method is invoked through reflection; with no system serial
            // here, the SerialNumber attribute must still be written.
            typeof(BCLogging).GetMethod("addBCProductInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new BCLogging(), new object[] { xDoc });

            // If the element is missing, GetAttribute on null throws and the test fails.
            Assert.Equal("", ((XmlElement)xDoc.SelectSingleNode("payload/element/attribute[@name='SerialNumber']")).GetAttribute("value"));
        }

        [Fact]
        public void PeakShiftModeReadsWhatThePowerControlInterfaceReturns()
        {
            string programFiles = Path.Combine(Path.GetTempPath(), "pritevel-pf-" + Guid.NewGuid().ToString("N"));
            string interop = programFiles + "\\MellaDor\\Shared\\Net4.5\\Interop.hputilsLib.dll";
            string previous = Environment.GetEnvironmentVariable("programfiles");
            // Pointing programfiles at a temporary tree makes the code load the copied test
            // assembly as the interop library, so CaslCommandClass below answers its queries.
            Environment.SetEnvironmentVariable("programfiles", programFiles);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(interop));
                File.Copy(typeof(RulesTests).Assembly.Location, interop);
                Assert.True(new csSettings().checkPeakShiftMode());
            }
            finally
            {
                Environment.SetEnvironmentVariable("programfiles", previous);
                File.Delete(interop);
            }
        }
    }
}

namespace hputilsLib
{
    /// <summary> Answers as the vendor's power-control interface does on a system that supports it, outside peak-shift mode. </summary>
    public class CaslCommandClass
    {
        public void Get(string name, out object value)
        {
            // Only Feature.PowerControl.Supported answers true; any other name gets a boxed
            // integer 0.
            value = name == "Feature.PowerControl.Supported" ? (object)true : 0;
        }
    }
}

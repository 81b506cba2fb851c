using System;
using System.Collections;
using System.IO;
using Xunit;

namespace PRITEVEL.Tests
{
    public class ResultsTests
    {
        [Fact]
        public void OneBatteryFileIsReadIntoTheFirstResult()
        {
            csSettings settings = new csSettings();
            // Warranty type 3 and a dated serial check that the fields from all three groups
            // arrive.
            settings.loadTestResultsXml(ResultsFile.Write(ResultsFile.Result(0, 1, 0x30, 3, "SAT01 2025/06/01")));

            BCResults result = settings.Results[0];
            Assert.Equal(0x30, result.testResultCode);
            Assert.Equal(1, result.devicesSupported);
            Assert.Equal("4500", result.fullChargeCapacity);
            Assert.Equal(40, result.cycleCount);
            Assert.Equal("SAT01 2025/06/01", result.serialNumber);
            Assert.Equal("6CT1", result.batteryCTNumber);
            Assert.Equal(3, result.warrantyType);
            Assert.Equal(90, result.chargeCapacity);
            Assert.Equal(1000, result.DesignCycleCount);
            Assert.Equal("Not supported", result.AdaptiveOptimizer);
            // With one device supported, the second slot stays null.
            Assert.Null(settings.Results[1]);
        }

        [Fact]
        public void TwoBatteryFileFillsBothResultsInFileOrder()
        {
            csSettings settings = new csSettings();
            // Instance 1 is written first and lands in Results[0]: slots follow file order, not
            // the instance number.
            settings.loadTestResultsXml(ResultsFile.Write(ResultsFile.Result(1, 2, 0x60), ResultsFile.Result(0, 2, 0)));

            Assert.Equal(1, settings.Results[0].deviceInstance);
            Assert.Equal(0x60, settings.Results[0].testResultCode);
            Assert.Equal(0, settings.Results[1].deviceInstance);
            Assert.Equal(2, settings.Results[1].devicesSupported);
        }

        [Fact]
        public void MissingOrBrokenFileLeavesResultsEmpty()
        {
            csSettings settings = new csSettings();
            settings.loadTestResultsXml(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"));
            string broken = ResultsFile.Write(ResultsFile.Result(0, 1, 0));
            // Keeping only 120 characters cuts the XML mid-element; neither a missing file nor an
            // unparsable one may throw or fill a slot.
            File.WriteAllText(broken, File.ReadAllText(broken).Substring(0, 120));
            settings.loadTestResultsXml(broken);

            Assert.Null(settings.Results[0]);
            Assert.Null(settings.Results[1]);
        }

        [Fact]
        public void CurrentAboveSignedRangeIsReadAsNegative()
        {
            BCResults result = new BCResults();
            // Index 7 holds the current as an unsigned 16-bit reading.
            result.debugProperties = new ArrayList { "", "", "", "", "0", "", "", "32767", "", "0", "", "", "", "", "", "", "" };
            result.updateProperties();
            Assert.Equal(32767, result.current);

            // 65535 is 0xFFFF, which as a signed 16-bit value is -1; 32767 is the largest value
            // kept positive.
            result.debugProperties[7] = "65535";
            result.updateProperties();
            Assert.Equal(-1, result.current);
        }
    }
}

using System;
using Xunit;

namespace PRITEVEL.Tests
{
    /// <summary> The warranty and date rules that the result texts rest on (no system date is known on this machine). </summary>
    public class WarrantyTests
    {
        private readonly csSettings settings = new csSettings();

        /// <summary>
        /// The defaults of 10 cycles and 95 percent capacity let a battery pass unless a test
        /// overrides one of them.
        /// </summary>
        private static BCResults Battery(string serial, int warrantyType = 1, int cycleCount = 10, double chargeCapacity = 95)
        {
            return new BCResults { serialNumber = serial, warrantyType = warrantyType, cycleCount = cycleCount, chargeCapacity = chargeCapacity };
        }

        private static string MadeDaysAgo(int days, string format = "yyyy/MM/dd")
        {
            // The invariant culture keeps "/" literal whatever the machine's culture; the date
            // follows the prefix after one space.
            return "SAT01 " + DateTime.Today.AddDays(-days).ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        [Theory]
        [InlineData(0, 183)]
        [InlineData(2, 730)]
        [InlineData(8, 1095)]
        [InlineData(5, 0)]
        public void BatteryWarrantyDaysFollowTheWarrantyType(int warrantyType, int days)
        {
            // Type 0 gives 183 days, 2 gives 730, 8 gives 1095, and an unlisted type such as 5
            // gives 0.
            Assert.Equal(days, settings.GetBatteryWarranty(Battery("", warrantyType)));
        }

        [Fact]
        public void ManufactureDateIsReadInBothFormsAndDroppedPastThreeYears()
        {
            Assert.Equal(DateTime.Today.AddDays(-100), settings.getBatteryManufactureDate(Battery(MadeDaysAgo(100))));
            Assert.Equal(DateTime.Today.AddDays(-100), settings.getBatteryManufactureDate(Battery(MadeDaysAgo(100, "MM/dd/yyyy"))));
            // A date more than three years back, or one written without separators, comes back as
            // DateTime's default, 1/1/1.
            Assert.Equal(new DateTime(1, 1, 1), settings.getBatteryManufactureDate(Battery(MadeDaysAgo(4 * 365))));
            Assert.Equal(new DateTime(1, 1, 1), settings.getBatteryManufactureDate(Battery("SAT01 20250601")));
        }

        [Fact]
        public void InWarrantyComparesTheWarrantyWithTheBatteryAge()
        {
            Assert.True(settings.inWarranty(Battery(MadeDaysAgo(100), 1)));
            // At 730 days old, a type 1 battery is already out of warranty.
            Assert.False(settings.inWarranty(Battery(MadeDaysAgo(730), 1)));
            // Without a readable date, a battery is never in warranty, whatever its type.
            Assert.False(settings.inWarranty(Battery("", 3)));
        }

        [Fact]
        public void SpareNeedsAKnownRecentDateFewCyclesAndHighCapacity()
        {
            Assert.True(settings.canBeSpare(Battery(MadeDaysAgo(100))));
            // Capacity 70 or 60 cycles is enough to rule a battery out as a spare.
            Assert.False(settings.canBeSpare(Battery(MadeDaysAgo(100), chargeCapacity: 70)));
            Assert.False(settings.canBeSpare(Battery(MadeDaysAgo(100), cycleCount: 60)));
            Assert.False(settings.canBeSpare(Battery("")));
        }
    }
}

using System.Windows;

namespace PRITEVEL.Model
{
    static class GlobalDataClass
    {
        /// <summary> Whether the primary battery's charge line is shown (set by BatteryHandlers.SetChargeVisibility). </summary>
        public static Visibility ChargeVisibility { get; set; }
    }
}

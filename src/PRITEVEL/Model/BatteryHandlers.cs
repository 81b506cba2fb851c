using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Text;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Animation;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using IXVEVO.SupportFramework.Common.Utilities;
using System.Management;
using Microsoft.Win32;
using PRITEVEL.Controls;


namespace PRITEVEL.Model
{
    class BatteryHandlers
    {
        private static csSettings HCSettings;
        #region GetBatteryChargeStatus
        public BatteryHandlers(csSettings hcsettings)
        {
           HCSettings = hcsettings;
        }

        public static string GetBatteryChargeStatus()
        {
            if (HCSettings == null)
            {
                HCSettings = new csSettings();
            }
            float currentBatterylife = System.Windows.Forms.SystemInformation.PowerStatus.BatteryLifePercent * 100;
            string totalBatteryLife = " (" + currentBatterylife.ToString() + "%)";
            string retVal = "";
            System.Windows.Forms.BatteryChargeStatus batteryChargeStatus = System.Windows.Forms.SystemInformation.PowerStatus.BatteryChargeStatus;
            System.Windows.Forms.PowerLineStatus powerLineStatus = System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus;

            System.Windows.Application.Current.Properties["currentBatteryChargeStatus"] = batteryChargeStatus;
            System.Windows.Application.Current.Properties["currentPowerLineStatus"] = powerLineStatus;

            if (powerLineStatus == System.Windows.Forms.PowerLineStatus.Online)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("BatteryHandlers::GetBatteryChargeStatus: online, " + batteryChargeStatus.ToString());
                if (batteryChargeStatus != System.Windows.Forms.BatteryChargeStatus.Unknown && (batteryChargeStatus & System.Windows.Forms.BatteryChargeStatus.Charging) == System.Windows.Forms.BatteryChargeStatus.Charging)
                {
                    retVal = HCSettings.getResourceTranslation("strStatusCharging") + totalBatteryLife;
                }
                else if (batteryChargeStatus != System.Windows.Forms.BatteryChargeStatus.Unknown && (batteryChargeStatus & System.Windows.Forms.BatteryChargeStatus.High) == System.Windows.Forms.BatteryChargeStatus.High)
                {
                    retVal = HCSettings.getResourceTranslation("strStatusCharged") + totalBatteryLife;
                }
                else if (batteryChargeStatus != System.Windows.Forms.BatteryChargeStatus.Unknown && (batteryChargeStatus & System.Windows.Forms.BatteryChargeStatus.NoSystemBattery) == System.Windows.Forms.BatteryChargeStatus.NoSystemBattery)
                {
                    retVal = HCSettings.getResourceTranslation("strNoBattery");
                }
                else if (batteryChargeStatus == 0)
                {
                    retVal = HCSettings.getResourceTranslation("strStatusCharged") + totalBatteryLife;
                }
                else
                {
                    retVal = HCSettings.getResourceTranslation("COMMON_Unknown");
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage("BatteryHandlers::GetBatteryChargeStatus: Unknown");
                }
            }
            else
            {
                retVal = HCSettings.getResourceTranslation("strStatusDischarging") + totalBatteryLife;
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("BatteryHandlers::GetBatteryChargeStatus: not online");
            }
            return retVal;
        }
        #endregion

        #region Battery Table
        /// <summary> Sets the individual batteries </summary>
        internal List<Battery> setHealthStatus()
        {
            List<Battery> batteries = new List<Battery>();
            BCResults result = null;

            try
            {
                if (HCSettings.Results[0] != null && HCSettings.Results[0].deviceInstance == 0)
                {
                    result = HCSettings.Results[0];
                }
                else if (HCSettings.Results[1] != null && HCSettings.Results[0].devicesSupported == 2 && HCSettings.Results[1].deviceInstance == 0)
                {
                    result = HCSettings.Results[1];
                }

                if (result != null)
                    HCSettings.writeLegacyFile(result);
                SetChargeVisibility();

                Battery b = new Battery(result, 1, HCSettings);
                if (b != null)
                {
                    batteries.Add(b);
                }

                try
                {
                    if (result.devicesSupported == 2)
                    {
                        result = null;
                        if (HCSettings.Results[0] != null && HCSettings.Results[0].deviceInstance == 1)
                        {
                            result = HCSettings.Results[0];
                        }
                        else if (HCSettings.Results[1] != null && HCSettings.Results[0].devicesSupported == 2 && HCSettings.Results[1].deviceInstance == 1)
                        {
                            result = HCSettings.Results[1];
                        }

                        Battery b2 = new Battery(result, 2, HCSettings);
                        if (b2 != null)
                        {
                            batteries.Add(b2);
                        }
                    }
                }
                catch { }
            }
            catch { }
            return batteries;
        }
        #endregion

        private static void setAdvancedFlag(bool value)
        {
            string folder = HCSettings.getProgDataPath();
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "modeFlag.txt", value.ToString(), Encoding.UTF8);
        }

        public static void SetAdvanceMode(bool mode)
        {
            if ((bool)App.Current.Properties["serviceMode"]) return;
            if (!mode)
            {
                App.Current.Properties["advancedMode"] = false;
                setAdvancedFlag(false);
                return;
            }

            setAdvancedFlag(true);
            App.Current.Properties["advancedMode"] = true;
        }

        public static void SetChargeVisibility()
        {
            try
            {
                BCResults result = HCSettings.Results[0];
                if (result.devicesSupported == 2)
                {
                    bool b1Failed = false;
                    bool b2Failed = false;

                    if (result != null)
                    {
                        if ((result.testResultCode < csSettings.NO_BATTERY) || (result.testResultCode >= csSettings.VERY_WEAK && result.testResultCode < 128))
                        {
                            b1Failed = true;
                        }
                    }

                    result = HCSettings.Results[1];
                    if (result != null)
                    {
                        if ((result.testResultCode < csSettings.NO_BATTERY) || (result.testResultCode >= csSettings.VERY_WEAK && result.testResultCode < 128))
                        {
                            b2Failed = true;
                        }
                    }

                    if ((b1Failed == true && b2Failed == false) || (b1Failed == false && b2Failed == true))
                    {
                        GlobalDataClass.ChargeVisibility = Visibility.Visible;
                    }
                    else
                    {
                        GlobalDataClass.ChargeVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    GlobalDataClass.ChargeVisibility = Visibility.Visible;
                }
            }
            catch {
                GlobalDataClass.ChargeVisibility = Visibility.Collapsed;
            }
        }
    }
}

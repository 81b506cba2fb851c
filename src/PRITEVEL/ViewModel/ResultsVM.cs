/*
 * Backs the battery results page. Construction starts a ten-second timer that refreshes the charge
 * text and reads mode flags from application properties. It then either loads the saved results
 * file into battery entries or, when the scan was stopped, adds one placeholder entry and hides
 * the mode toggle. The refresh and mode buttons both stop, unhook and close the timer before
 * navigating away, so this discarded view model stops polling. Refresh also deletes the test file
 * and returns to the testing page, while the mode button switches to advanced results.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using IXVEVO.SupportFramework.Common.Utilities;

using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.UI.Navigation;

using PRITEVEL.View;
using PRITEVEL.View.Controls;
using PRITEVEL.Model;
using IXVEVO.SupportFramework.Localization;
using PRITEVEL.Properties;

namespace PRITEVEL.ViewModel
{
    class ResultsVM : ViewModelBase
    {
        private csSettings HCSettings = new csSettings();

        /// <summary>
        /// Defaults to Visible, the zero value of Visibility. Only the stopped-scan path changes
        /// it, to Hidden.
        /// </summary>
        private Visibility currentscreenmodevisibilityadvance;

        /// <summary>
        /// Raises Elapsed on a thread-pool thread rather than the UI thread. It keeps firing until
        /// one of the button handlers stops it.
        /// </summary>
        private System.Timers.Timer timRefreshCharge;

        private Visibility servicemodevisibility = Visibility.Collapsed;

        private bool advancedMode;
        private ObservableCollection<Battery> batteryList = new ObservableCollection<Battery>();

        private string totalcharge;
        private string overallcharge;

        public ICommand RefreshButtonCommand { get; set; }

        public ICommand CurrentModeButtonCommand { get; set; }

        private bool isStopScan;

        public ResultsVM()
        {
            RefreshButtonCommand = new RelayCommand(RefreshButtonCommandHandler);
            CurrentModeButtonCommand = new RelayCommand(CurrentModeButtonCommandHandler);
			
            timRefreshCharge = new System.Timers.Timer();
            // Interval is in milliseconds, so 10000 refreshes the charge text every ten seconds.
            timRefreshCharge.Interval = 10000;
            timRefreshCharge.Elapsed += timRefreshCharge_Elapsed;
            timRefreshCharge.Start();

            try
            {
                // serviceMode is optional and null-checked, but stopped and advancedMode are cast
                // directly. If either is missing, the cast throws, the catch swallows it and
                // isStopScan stays false, so results are loaded. Because stopped is read first, a
                // missing stopped also skips reading advancedMode.
                if (Application.Current.Properties[@"serviceMode"] != null && (bool)Application.Current.Properties[@"serviceMode"] == true)
                {
                    ServiceModeVisibility = Visibility.Visible;
                }
                isStopScan = (bool)Application.Current.Properties["stopped"];
                advancedMode = (bool)Application.Current.Properties["advancedMode"];
            }
            catch
            {

            }

            if (!isStopScan)
            {
                addbatteryResults();
            }
            else
            {
                // Index -1 and an empty results object mark an entry that carries no test data.
                Battery battery = new Battery(new BCResults(), -1, new csSettings());
                try
                {
                    // If either translation lookup throws, both texts fall back to the
                    // not-completed resource strings.
                    battery.BatteryDescText = Translations.Instance.GetTranslationFromKey("GLB_Check_Cancel") + HCSettings.getResourceTranslation("MAINTAIN_Refresh");
                    battery.BatteryIndexDesc = Translations.Instance.GetTranslationFromKey("GLB_TestResult");
                }
                catch
                {
                    battery.BatteryDescText = HCSettings.getResourceTranslation("strTestNotCompletedMessage");
                    battery.BatteryIndexDesc = HCSettings.getResourceTranslation("strTestNotCompleted");
                }
                battery.BatteryResultView = "unknown";
                battery.BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");
                battery.AdvanceModeVisibility = Visibility.Collapsed; //Hide Advanced mode if scan did not complete.
                battery.BasicModeVisibility = Visibility.Visible; 
                batteryList.Add(battery);
                //Hide currentscreenMode (Basic/Advanced Toggle Button) if scan did not complete.
                //When scan did not complete there is no cycleCount to display in Advanced mode.
                CurrentScreenModeAdvanceVisibility = Visibility.Hidden;
            }
        }

        private void addbatteryResults()
        {
            // Any value other than an empty string is passed as the results file path, including a
            // missing entry read as null. An empty string selects the default Battery.xml under
            // the common application data folder. Nothing here catches, so a load failure
            // propagates out of the constructor.
            if ((string)Application.Current.Properties["testModeUIFile"] != "")
            {
                HCSettings.loadTestResultsXml((string)Application.Current.Properties["testModeUIFile"]);
            }
            else
            {
                HCSettings.loadTestResultsXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MellaDor\HP Support Framework\Resources\Temp\Battery.xml");
            }

            //Sending results back to main App
            Application.Current.Properties["results"] = HCSettings.Results;
            // The handlers work from the results just loaded into HCSettings, so this must follow
            // the load.
            BatteryHandlers bh = new BatteryHandlers(HCSettings);
            foreach (Battery b in bh.setHealthStatus())
            {
                batteryList.Add(b);
            }
        }

        public ObservableCollection<Battery> BatteryList
        {
            get
            {
                return batteryList;
            }
            // Replacing the collection raises no change notification, so a bound list keeps
            // showing the previous collection.
            set
            {
                batteryList = value;
            }
        }

        public void RefreshButtonCommandHandler(object sender)
        {
            // Stop, unhook and Close come before navigation, so no later Elapsed call updates this
            // view model after the page is replaced.
            timRefreshCharge.Stop();
            timRefreshCharge.Elapsed -= timRefreshCharge_Elapsed;
            timRefreshCharge.Close();
            // Runs before navigating, so the file is already gone when the Testing page is
            // created.
            HCSettings.deleteTestFile();
            Navigator.NavigateToUserControl(new Testing());
        }

        public void CurrentModeButtonCommandHandler(object sender)
        {
            timRefreshCharge.Stop();
            timRefreshCharge.Elapsed -= timRefreshCharge_Elapsed;
            timRefreshCharge.Close();
            // The flag is set before AdvanceResults is constructed, not after.
            BatteryHandlers.SetAdvanceMode(true);
            Navigator.NavigateToUserControl(new AdvanceResults());
        }

        private void timRefreshCharge_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer thread, so the TotalCharge change notification is raised from
            // there.
            TotalCharge = BatteryHandlers.GetBatteryChargeStatus();
        }

        public string TotalCharge
        {
            get
            {
                // The first read queries the charge status. Later reads return the cached text,
                // which only the timer or the setter replaces.
                if (string.IsNullOrEmpty(totalcharge))
                {
                    totalcharge = BatteryHandlers.GetBatteryChargeStatus();
                }
                return totalcharge;
            }
            set
            {
                totalcharge = value;
                OnPropertyChanged("TotalCharge");
            }
        }

        public string OverallCharge
        {
            get
            {
                if (string.IsNullOrEmpty(overallcharge))
                {
                    overallcharge = HCSettings.getResourceTranslation("strStatusLabel");
                }
                return overallcharge;
            }
            set
            {
                overallcharge = value;
                OnPropertyChanged("OverallCharge");
            }
        }

        private string currentscreenmodeadvance;
        public String AdvanceMode
        {
            get
            {
                if (string.IsNullOrEmpty(currentscreenmodeadvance))
                {
                    currentscreenmodeadvance = HCSettings.getResourceTranslation("strAdvanced");
                }
                return currentscreenmodeadvance;
            }
            set
            {
                currentscreenmodeadvance = value;
                OnPropertyChanged("AdvanceMode");
            }
        }

        private string refreshtext;
        public string RefreshText
        {
            get
            {
                if (string.IsNullOrEmpty(refreshtext))
                {
                    refreshtext = HCSettings.getResourceTranslation("MAINTAIN_Refresh");
                }
                return refreshtext;
            }
            set
            {
                refreshtext = value;
                OnPropertyChanged("RefreshText");
            }
        }
        public Visibility CurrentScreenModeAdvanceVisibility
        {
            get
            {
                return currentscreenmodevisibilityadvance;
            }
            set
            {
                currentscreenmodevisibilityadvance = value;
                OnPropertyChanged("CurrentScreenModeAdvanceVisibility");
            }
        }

        public Visibility ServiceModeVisibility
        {
            get
            {
                return servicemodevisibility;
            }
            set
            {
                servicemodevisibility = value;
                OnPropertyChanged("ServiceModeVisibility");
            }
        }

        private string refreshtooltip;
        public string RefreshTooltip
        {
            get
            {
                if (string.IsNullOrEmpty(refreshtooltip))
                {
                    refreshtooltip = Translations.Instance.GetTranslationFromKey("HPODDCk_strHowToRetest");
                }
                return refreshtooltip;
            }
            set
            {
                refreshtooltip = value;
                OnPropertyChanged("RefreshTooltip");
            }
        }

        private string batterychargetext;
        public string BatteryChargeText       
        {
            get
            {
                // Queries the charge status on every read and overwrites the field, so a value
                // given to the setter lasts only until the next read.
                batterychargetext = BatteryHandlers.GetBatteryChargeStatus();
                return batterychargetext;
            }
            set
            {
                batterychargetext = value;
                OnPropertyChanged("BatteryChargeText");
            }
        }
    }
}

/*
 * View model for the detailed battery results screen. On construction it starts a ten-second timer
 * that refreshes the charge text and reads stop and mode flags from the application properties. It
 * then either loads results from an XML file through csSettings and BatteryHandlers, or shows a
 * single placeholder entry for a stopped scan. The refresh and mode commands both stop and unhook
 * the timer before navigating away, so an abandoned view model stops publishing charge updates.
 * Most display strings are looked up lazily and cached in backing fields.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PRITEVEL.Model;

using System.Timers;
using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.UI.Navigation;
using IXVEVO.SupportFramework.Localization;

namespace PRITEVEL.ViewModel
{
    class AdvanceResultsVM : ViewModelBase
    {
        public ICommand RefreshButtonCommand { get; set; }
        public ICommand CurrentModeButtonCommand { get; set; }

        /// <summary>
        /// The getter queries the charge status on every read and overwrites the backing field. A
        /// value assigned through the setter therefore reaches only the change notification, not
        /// later reads.
        /// </summary>
        public string BatteryChargeText
        {
            get
            {
                batterychargetext = BatteryHandlers.GetBatteryChargeStatus();
                return batterychargetext;
            }
            set
            {
                batterychargetext = value;
                OnPropertyChanged("BatteryChargeText");
            }
        }

        /// <summary>
        /// Shared by result loading and by the translation lookups in the lazy properties below.
        /// </summary>
        csSettings HCSettings = new csSettings();
        private Visibility servicemodevisibility = Visibility.Collapsed;
        /// <summary>
        /// Until the constructor changes it, this is Visibility.Visible, the enum's zero value.
        /// </summary>
        private Visibility currentscreenmodevisibilitybasic;
        private System.Timers.Timer timRefreshCharge;
        private ObservableCollection<Battery> batteryList = new ObservableCollection<Battery>();
        
        private bool advancedMode = false;
        private string totalcharge;
        private string overallcharge;
        private bool isStopScan = false;

        private string currentscreenmodebasic;
        private string refreshtext;
        private string refreshtooltip;
        private string clippableitemtip;
        private string batterychargetext;

        public AdvanceResultsVM()
        {
            RefreshButtonCommand = new RelayCommand(RefreshButtonCommandHandler);
            CurrentModeButtonCommand = new RelayCommand(CurrentModeButtonCommandHandler);

            //Timer to refresh charge status on screen every 10 secs
            timRefreshCharge = new System.Timers.Timer();
            timRefreshCharge.Interval = 10000; //10 secs
            // Elapsed fires on a thread-pool thread, so TotalCharge is set and its change is
            // raised off the UI thread.
            timRefreshCharge.Elapsed += new ElapsedEventHandler(timRefreshCharge_Elapsed);
            timRefreshCharge.Start();

            try
            {
                if (Application.Current.Properties["serviceMode"] != null && (bool)Application.Current.Properties["serviceMode"])
                {
                    ServiceModeVisibility = Visibility.Visible;
                    CurrentScreenModeBasicVisibility = Visibility.Collapsed;
                }
                // A missing stopped entry unboxes null and throws. The empty catch then leaves
                // isStopScan and advancedMode false, and advancedMode is never read.
                isStopScan = (bool)Application.Current.Properties["stopped"];
                advancedMode = (bool)Application.Current.Properties["advancedMode"];
            }
            catch { }
            if (!isStopScan)
                addbatteryResults();
            else
            {
                // A stopped scan gets one placeholder Battery, built from an empty BCResults with
                // index -1 and shown in basic layout with an unknown status.
                Battery battery = new Battery(new BCResults(), -1, new csSettings());
                try
                {                    
                    battery.BatteryDescText = Translations.Instance.GetTranslationFromKey("GLB_Check_Cancel") + HCSettings.getResourceTranslation("MAINTAIN_Refresh");
                    battery.BatteryIndexDesc = Translations.Instance.GetTranslationFromKey("GLB_TestResult");
                }
                catch
                    {
                        // If the shared translation lookup throws, the text falls back to
                        // csSettings resource strings.
                        battery.BatteryDescText = HCSettings.getResourceTranslation("strTestNotCompletedMessage");
                        battery.BatteryIndexDesc = HCSettings.getResourceTranslation("strTestNotCompleted");
                    }
                battery.BatteryResultView = "unknown";
                battery.BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");
                battery.AdvanceModeVisibility = Visibility.Collapsed;
                battery.BasicModeVisibility = Visibility.Visible;
                BatteryList.Add(battery);
                // Hidden hides the basic-mode control but keeps its layout space, unlike
                // Collapsed.
                CurrentScreenModeBasicVisibility = Visibility.Hidden;
            }           
        }

        private void addbatteryResults()
        {
            // Uses the path in testModeUIFile unless it is the empty string. Otherwise it reads
            // Battery.xml from a fixed folder under the common application data directory.
            if (((string)Application.Current.Properties["testModeUIFile"]) != "")
            {
                HCSettings.loadTestResultsXml(((string)Application.Current.Properties["testModeUIFile"]));
            }
            else
            {
                HCSettings.loadTestResultsXml(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MellaDor\\HP Support Framework\\Resources\\Temp\\" +
               "Battery.xml");
            }
            // Publishes the parsed results in the application properties before building batteries
            // from them.
            Application.Current.Properties["results"] = HCSettings.Results;
            BatteryHandlers battHandler = new BatteryHandlers(HCSettings);           
            // Each Battery returned is appended to the bound collection, so the view sees every
            // addition.
            System.Collections.Generic.List<Battery> batteries = battHandler.setHealthStatus();
            foreach (Battery b in batteries)
            {
                BatteryList.Add(b);
            }
        }

        public ObservableCollection<Battery> BatteryList
        {
            get { return batteryList; }
            // Replacing the collection raises no PropertyChanged, so bindings keep the old
            // instance; change the content through Add instead.
            set { batteryList = value; }
        }

        public void RefreshButtonCommandHandler(object sender)
        {
            // Stopping, unhooking and closing the timer keeps any later tick from updating this
            // view model after the view is replaced. The removal works because a new delegate for
            // the same method and target compares equal.
            timRefreshCharge.Stop();
            timRefreshCharge.Elapsed -= new ElapsedEventHandler(timRefreshCharge_Elapsed);
            timRefreshCharge.Close();

            // Deletes the test file through csSettings, then navigates to a new Testing screen
            // with its own fresh view model.
            HCSettings.deleteTestFile();
            Navigator.NavigateToUserControl(new PRITEVEL.View.Testing());
        }

        public void CurrentModeButtonCommandHandler(object sender)
        {
            timRefreshCharge.Stop();
            timRefreshCharge.Elapsed -= new ElapsedEventHandler(timRefreshCharge_Elapsed);
            timRefreshCharge.Close();

            // Leaves advanced mode, then returns to the remembered control. If there is none, it
            // builds a Results screen with a new ResultsVM and stores it as LastUserControl, so
            // later switches reuse it.
            BatteryHandlers.SetAdvanceMode(false);
            if (Navigator.LastUserControl != null)
            {
                Navigator.NavigateToUserControl(Navigator.LastUserControl);
            }
            else
            {
                PRITEVEL.View.Results defaultscreen = new PRITEVEL.View.Results();
                defaultscreen.DataContext = new ResultsVM();
                Navigator.NavigateToUserControl(defaultscreen);
                Navigator.LastUserControl = defaultscreen;
            }
           
        }

        private void timRefreshCharge_Elapsed(object sender, ElapsedEventArgs e)
        {
            TotalCharge = BatteryHandlers.GetBatteryChargeStatus();
        }

        public string TotalCharge
        {
            // The first read, or any read while the value is null or empty, queries the charge
            // status; after that, timer ticks replace the value through the setter.
            get
            { if (string.IsNullOrEmpty(totalcharge))
                totalcharge = BatteryHandlers.GetBatteryChargeStatus();
              return totalcharge; }
            set { totalcharge = value; OnPropertyChanged("TotalCharge"); }
        }

        public string OverallCharge
        {
            get
            {
                // Like the other lazy text properties here, an empty lookup result is not cached,
                // so the lookup repeats on each read until it returns text.
                if (string.IsNullOrEmpty(overallcharge))
                    overallcharge = HCSettings.getResourceTranslation("strStatusLabel");
                return overallcharge;
            }
            set { overallcharge = value; OnPropertyChanged("OverallCharge"); }
        }

        public string BasicMode
        {
            get {
                if (string.IsNullOrEmpty(currentscreenmodebasic))
                    currentscreenmodebasic = HCSettings.getResourceTranslation("strBasic");
                return currentscreenmodebasic;
            }
            set { currentscreenmodebasic = value; OnPropertyChanged("BasicMode"); }
        }

        public string RefreshText
        {
            get
            {
                if (string.IsNullOrEmpty(refreshtext))
                    refreshtext = HCSettings.getResourceTranslation("MAINTAIN_Refresh");
                return refreshtext;
            }
            set { refreshtext = value; OnPropertyChanged("RefreshText"); }
        }

        public Visibility CurrentScreenModeBasicVisibility
        {
            get { return currentscreenmodevisibilitybasic; }
            set
            {
                currentscreenmodevisibilitybasic = value;
                OnPropertyChanged("CurrentScreenModeBasicVisibility");
            }
        }

        public Visibility ServiceModeVisibility
        {
            get { return servicemodevisibility; }
            set { servicemodevisibility = value; OnPropertyChanged("ServiceModeVisibility"); }
        }

        public string RefreshTooltip
        {
            get {
                if (string.IsNullOrEmpty(refreshtooltip))
                    refreshtooltip = Translations.Instance.GetTranslationFromKey("HPODDCk_strHowToRetest");
                return refreshtooltip;
            }
            set { refreshtooltip = value; OnPropertyChanged("RefreshTooltip"); }
        }

        public string ClippableItemtip
        {
            get {
                if (string.IsNullOrEmpty(clippableitemtip))
                    clippableitemtip = Translations.Instance.GetTranslationFromKey("GLB_ClickToCopy");
                return clippableitemtip;
            }
            set { clippableitemtip = value; OnPropertyChanged("ClippableItemtip"); }
        }
    }
}

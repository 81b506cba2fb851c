/*
 * Runs a battery test in the background as soon as the view model is created, then moves the UI to
 * a results page. The constructor wires a BackgroundWorker whose DoWork starts BatteryTest.exe
 * with up to two attempts and hands a ResultsVM to the completion handler. The completion handler
 * picks the page from the "serviceModeUI" and "advancedMode" application properties and from two
 * cancel flags. The instance flag is set by the Stop command and the static one by
 * StopBatteryTest. Progress is shared with other code through the "testRunning" and "stopped"
 * entries in Application.Current.Properties.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IXVEVO.SupportFramework.Localization;
using IXVEVO.SupportFramework.UI.Navigation;
using IXVEVO.SupportFramework.UI.ViewModel;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using IXVEVO.SupportFramework.Common.Security;
using PRITEVEL.View;
using PRITEVEL.View.Controls;

namespace PRITEVEL.ViewModel
{
    public class TestingViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by the Stop command or a DoWork failure; the completion handler turns it into
        /// "stopped" = true.
        /// </summary>
        private bool testCancelled = false;
        private BackgroundWorker bgRunBC;
        private csSettings HCSettings = new csSettings();
        private Visibility servicemodevisibility = Visibility.Collapsed;
        /// <summary>
        /// Static cancel flag set by StopBatteryTest; while set, the completion handler skips all
        /// navigation and then clears it, so it affects only one completion.
        /// </summary>
        private static bool TestCancelled = false;

        public ICommand StopButtonCommand { get; set; }

        public TestingViewModel()
        {
            try
            {
                // A missing key leaves the panel Collapsed, and a non-bool value throws into the
                // empty catch with the same result.
                if (Application.Current.Properties["serviceMode"] != null)
                {
                    if ((bool)Application.Current.Properties["serviceMode"])
                    {
                        ServiceModeVisibility = Visibility.Visible;
                    }
                }
            }
            catch
            {

            }

            StopButtonCommand = new RelayCommand(StopButtonCommandHandler);
            // Resets the previous run's outcome before the new run starts.
            Application.Current.Properties["stopped"] = false;
            bgRunBC = new BackgroundWorker();
            bgRunBC.WorkerSupportsCancellation = true;
            bgRunBC.DoWork += new DoWorkEventHandler(bgRunBC_DoWork);
            bgRunBC.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgRunBC_RunWorkerCompleted);
            // Starting here means that building the view model launches the test at once; no
            // separate start call exists.
            bgRunBC.RunWorkerAsync();
        }

        private void bgRunBC_DoWork(object sender, DoWorkEventArgs e)
        {
            Application.Current.Properties["testRunning"] = true;

            try
            {
                // A null property is not equal to "", so the test only runs when the key holds an
                // empty string; otherwise e.Result stays null and the results page gets an empty
                // ResultsVM.
                if ((string)Application.Current.Properties["testModeUIFile"] == "")
                {
                    deleteTestFile();

                    bool start = false;
                    int count = 0;
                    // At most two attempts. For example, if the first run is still alive after 90
                    // s it is killed and count becomes 1. A second run exiting after 30 s sets
                    // start to true and ends the loop. A missing or unverified exe still
                    // increments count, so it is just checked twice.
                    while (!start && count < 2)
                    {
                        if (System.IO.File.Exists(HCSettings.getAppPath() + "\\BatteryTest.exe") && Validation.VerifyHPSignature(HCSettings.getAppPath() + "\\BatteryTest.exe"))
                        {
                          ProcessStartInfo psInfo = new ProcessStartInfo();
                            psInfo.FileName = HCSettings.getAppPath() + "\\BatteryTest.exe";
                            psInfo.Arguments = "-debug";
                            psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            Process p = new Process() { StartInfo = psInfo };
                            p.Start();
                            // Also returns true when the process was killed by a Stop request, so
                            // a stop ends the loop without a retry.
                            start = p.WaitForExit(90000);
                            if (!start)
                                p.Kill();
                        }
                        count++;
                    }

                    ResultsVM results = new ResultsVM();
                    e.Result = results;

                }
            }
            catch (Exception ex)
            {
                testCancelled = true; // the results then say the test did not complete
            }
        }

        private void deleteTestFile()
        {
        try
            {
            
                // Removes any Battery.xml left in the shared temp resources folder; a missing file
                // or any error is ignored.
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\MellaDor\\HP Support Framework\\Resources\\Temp\\Battery.xml");
            }
            catch
            {

            }
        }

        private void bgRunBC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool loadResults = true;
            // Service-mode UI suppresses navigation entirely.
            if (Application.Current.Properties["serviceModeUI"] != null)
            {
                if ((bool)Application.Current.Properties["serviceModeUI"])
                {
                    loadResults = false;
                }
            }
            if (TestCancelled)
            {
                TestCancelled = false;
                loadResults = false;
            }
            if (loadResults)
            {

                // Only the loadResults branch clears "testRunning".
                Application.Current.Properties["testRunning"] = false;
            if (testCancelled)
                Application.Current.Properties["stopped"] = true;
            else
                Application.Current.Properties["stopped"] = false;

            if(!(bool)Application.Current.Properties["advancedMode"])
            {
                // Loading the results page and all the results data
                Navigator.SetOverlayVisibility(false);
                Results finalResults = new Results();

                // An empty BatteryList is treated like no result, and the page is bound to a fresh
                // ResultsVM.
                if (e.Result != null && (e.Result as ResultsVM).BatteryList.Count > 0)
                    finalResults.DataContext = e.Result as ResultsVM;
                else
                    finalResults.DataContext = new ResultsVM();
                Navigator.NavigateToUserControl(finalResults);
                Navigator.LastUserControl = finalResults;
            }
           else
            {
                    Navigator.SetOverlayVisibility(false);

              Navigator.NavigateToUserControl(new AdvanceResults());
                    // Cleared rather than set, unlike the basic results branch.
                    Navigator.LastUserControl = null;

            }
            }
        }

        public void StopButtonCommandHandler(object sender)
        {

            // Read later by the completion handler, which then sets "stopped" to true once the
            // killed run ends.
            testCancelled = true;
            try
            {
                foreach (Process p in Process.GetProcessesByName("BatteryTest"))
                {
                    p.Kill();
                }
            }
            catch (Exception ex)
            {
                Application.Current.Properties["stopped"] = true;
                Navigator.SetOverlayVisibility(false);
                Results results = new Results();
                results.DataContext = new ResultsVM();
                Navigator.NavigateToUserControl(results);
                Navigator.LastUserControl = results;
            }


        }

        #region properties
        public Visibility ServiceModeVisibility
        {
            get { return servicemodevisibility; }
            set
            {
                servicemodevisibility = value;
                OnPropertyChanged("ServiceModeVisibility");
            }
        }

        /// <summary>
        /// Sets the static flag only when at least one BatteryTest process is found, so with none
        /// running the next completion still navigates normally.
        /// </summary>
        public static void StopBatteryTest()
        {
            try
            {
                foreach (Process p in Process.GetProcessesByName("BatteryTest"))
                {
                    TestCancelled = true;
                    p.Kill();
                }
            }
            catch (Exception ex)
            { TestCancelled = false; }
        }

        private string stoptext;
        public string StopText
        {
            get
            {
                // The value is cached after the first non-empty read. If the translation comes
                // back empty, the lookup repeats on the next get.
                if (string.IsNullOrEmpty(stoptext))
                {
                    try
                    {
                        stoptext = Translations.Instance.GetTranslationFromKey("GLB_Stop");

                    }
                    catch
                    {
                        stoptext = "Stop";
                    }
                }

                return stoptext;
            }

            set
            {
                stoptext = value;
                OnPropertyChanged("StopText");
            }
        }

        private string stoptooltip;
        public string Stoptooltip
        {
            get
            {
                if (string.IsNullOrEmpty(stoptooltip))
                {
                    try
                    {
                        // Uses the same key as StopText. The empty fallback is not cached, so
                        // every read after a failed lookup retries the translation.
                        stoptooltip = Translations.Instance.GetTranslationFromKey("GLB_Stop");
                    }
                    catch
                    {
                        stoptooltip = "";
                    }
                }
                return stoptooltip;
            }

            set
            {
                stoptooltip = value;
                OnPropertyChanged("Stoptooltip");
            }
        }
        #endregion

       }




}

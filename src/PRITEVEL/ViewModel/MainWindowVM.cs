/*
 * Drives the main window. It holds the current page, an overlay control and its visibility, and
 * labels for product name, number and serial. Navigator events pass the new page, the new overlay
 * or a bool in their sender, and the handlers copy these into bound properties. Construction reads
 * system information, then shows product information when the framework executable is missing or
 * fails the signature check. Closing runs cleanup and reporting, then either ends the process or,
 * after a results page, shows a feedback prompt whose callbacks end it.
 */
using IXVEVO.SupportFramework;
using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.UI.Navigation;
using IXVEVO.SupportFramework.UI.Utilities;
using IXVEVO.SupportFramework.Localization;
using IXVEVO.SupportFramework.Common.AppProperties;
using IXVEVO.SupportFramework.Common.Security;
using IXVEVO.SupportFramework.Common.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRITEVEL.View;
using PRITEVEL.View.Controls;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace PRITEVEL.ViewModel
{
    public class MainWindowVM : ViewModelBase
    {
        // False if Support Assistant is not installed.
        private static bool ishpsainstalled = true;
        // True if Feedback has been offered already, so that Feedback is not offered multiple times on exit.
        private static bool isappexited = false;

        public ICommand CloseApp { get; set; }

        public ICommand DispAboutCommand { get; set; }

        /// <summary>
        /// Folder name used to build one of the feedback executable paths.
        /// </summary>
        public static readonly string HPCompanyName = "MellaDor";

        /// <summary>
        /// Settings object filled with system information in the constructor. The product and
        /// serial label properties read its fields.
        /// </summary>
        private csSettings HCSettings = new csSettings();

        public MainWindowVM()
        {
            CloseApp = new RelayCommand(HandleAppExit);
            DispAboutCommand = new RelayCommand(HandleAboutCommand);
            FeedbackCommand = new RelayCommand(HandleFeedbackCommand);

            // These subscriptions are never removed here. Each handler takes its payload from the
            // sender argument rather than from the event args.
            Navigator.NavigationUpdated += HandleNavigationEvent;
            Navigator.OverlayVisibilityChanged += HandleOverlayVisibilityChanged;
            Navigator.OverlayContentChanged += HandleOverlayContentChanged;


            // Must run before the name, number and serial properties are first read, because their
            // getters build text only from non-empty fields on this object.
            HCSettings.getSysInformation();
            csSettings.isPowerAssistantAvailable();

            try
            {
                string hpsfExePath = SupportAssistantCommon.MainAppPath + @"hpsf.exe";
                // A missing file short-circuits before the signature check. Either failure marks
                // the framework as unavailable and shows product information. Any exception leaves
                // the flag at its default true and the panel hidden.
                if (!File.Exists(hpsfExePath) || !IXVEVO.SupportFramework.Common.Security.Validation.VerifyHPSignature(hpsfExePath))
                {
                    IsProductInformationVisible = true;
                    ishpsainstalled = false;
                }
            }
            catch
            {

            }


        }

        public void HandleFeedbackCommand(object sender)
        {
            try
            {
                // An empty path means no candidate executable exists, and the click does nothing.
                string cfPath = RetrieveCustomerFeedbackPath();
                if (!string.IsNullOrEmpty(cfPath))
                {
                    string prodVersion = Assembly.GetEntryAssembly().GetName().Name + "_" + Assembly.GetEntryAssembly().GetName().Version.ToString();
                    if (!string.IsNullOrEmpty(prodVersion))
                    {
                        // The argument line is the fixed prefix, then the name/version token, then
                        // a trailing 1, separated by single spaces.
                        string feedbackARGS = "HPTCE 2 HPSF SysConfig" + " " + prodVersion + " " + 1.ToString();
                        LaunchCustomerFeedbackExecutable(cfPath, feedbackARGS);
                    }
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception when click Feedback :" + Environment.NewLine +  ex.ToString(),DebugLog.IndentType.decrement);
                }
            }
        }

        /// <summary>
        /// Probes four candidate locations in a fixed order. First it tries the framework resources
        /// path under the x86 Program Files folder, then under the native one. Next it tries the
        /// standalone feedback path under the same two folders. The first existing file wins, and
        /// an empty string means none exists.
        /// </summary>
        private string RetrieveCustomerFeedbackPath()
        {
            string programFilesKey64 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string programFilesKey86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

            string restOfPath2 = @"\MellaDor\HP Customer Feedback\HPCF.exe";
            string restOfPath = @"\" + HPCompanyName + @"\HP Support Framework\Resources\HPCF.exe";

            if (File.Exists(programFilesKey86 + restOfPath))
            {
                return programFilesKey86 + restOfPath;
            }
            else if (File.Exists(programFilesKey64 + restOfPath))
            {
                return programFilesKey64 + restOfPath;
            }
            else if (File.Exists(programFilesKey86 + restOfPath2))
            {
                return programFilesKey86 + restOfPath2;
            }
            else if (File.Exists(programFilesKey64 + restOfPath2))
            {
                return programFilesKey64 + restOfPath2;
            }
            else
            {
                return string.Empty;
            }

        }

        private void LaunchCustomerFeedbackExecutable(string path, string arguments)
        {
            // A file that fails the signature check is skipped without any error reaching the
            // caller.
            if (!IXVEVO.SupportFramework.Common.Security.Validation.VerifyHPSignature(path))
            {
                return;
            }

            // Started without waiting, so the feedback process runs independently of this window.
            Process.Start(new ProcessStartInfo
            {
                FileName = path,
                Arguments = arguments,
            });
        }

        private void HandleOverlayContentChanged(object sender, EventArgs args)
        {
            // The navigator passes the new overlay control as sender. Any other sender is ignored
            // and the current overlay stays.
            if (sender is UserControl)
            {
                OverlayContent = (UserControl)sender;
            }
        }

        private void HandleOverlayVisibilityChanged(object sender, EventArgs args)
        {
            // The sender carries the requested visibility as a boxed bool. True maps to Visible
            // and false to Collapsed, which removes the overlay from layout. A non-bool sender
            // changes nothing.
            if (sender is bool)
            {
                if ((bool)sender)
                {
                    IsOverlayVisible = Visibility.Visible;
                }
                else
                {
                    IsOverlayVisible = Visibility.Collapsed;
                }
            }
        }

        public void HandleAboutCommand(object sender)
        {
            try
            {
                string readmeFile = "HPBatteryCheckFAQ";
                // The FAQ file is looked up in the Content subfolder of the folder the settings
                // object reports. Failures are swallowed, so the button simply does nothing.
                string readmeFilePath = HCSettings.getBatteryCheckContent() + @"\Content";
                HCSettings.launchSolutionViewer(readmeFile, readmeFilePath);
            }
            catch
            {
            }
        }

        private void HandleAppExit(object sender)
        {
            try //without this try, we can close the APP when user close windows before the disclaimer window show up
            {
                bool launchFeedback = true;

                // Cleanup and reporting run before any exit decision, so they happen whether or
                // not the prompt appears. If one of them throws, the outer catch swallows it and
                // the process does not exit.
                HCSettings.createObjectAPIFile();
                HCSettings.deleteTestFile();
                HCSettings.logAndReport(0); //sending out data:

                //Show feedback prompt if user actually did testing, checking CF settings
                try
                {
                    // There are three outcomes. On a results page the first time, a true prompt
                    // check shows the dialog and suppresses the exit below. A false check leaves
                    // launchFeedback true, so the process exits after this try. Any other page, or
                    // a second close, exits here at once.
                    if (((AppContent is AdvanceResults) || (AppContent is Results)) && !isappexited)
                    {
                        if (new CustomerFeedback().ShowFeedbackPrompt("pritevel"))
                        {
                            // LaunchCF and CancellApp are passed to the dialog as callbacks, and
                            // each ends the process. That is why this method must not exit on its
                            // own once the dialog is shown.
                            IXVEVO.SupportFramework.UI.Utilities.MessageBox.Show(Translations.Instance.GetTranslationFromKey("GLB_FeedbackPrompt"), HCSettings.getResourceTranslation("BC_Title"), MessageBoxButton.OKCancel, MessageBoxImage.Information, LaunchCF, null, null, CancellApp, Translations.Instance.GetTranslationFromKey("GLB_FeedbackProvideFeedback"), "", "", Translations.Instance.GetTranslationFromKey("GLB_FeedbackNoThanks"));
                            launchFeedback = false;
                            isappexited = true;
                        }
                    }
                    else
                    {
                        Environment.Exit(0);
                    }
                }
                catch
                {

                }

                // Also reached when the prompt check throws, since the inner catch leaves
                // launchFeedback true.
                if (launchFeedback)
                    Environment.Exit(0);
            }
            catch
            {
            }
        }

        private void LaunchCF(object param)
        {
            try
            {
                // Exits only if launching feedback returns normally. If it throws, the catch
                // swallows it and the process keeps running.
                HCSettings.launchFeedback();
                Environment.Exit(0);
            }
            catch
            {
            }
        }

        private void CancellApp(object param)
        {
            try
            {
                Environment.Exit(0);
            }
            catch
            {
            }
        }

        public void HandleNavigationEvent(object sender, EventArgs args)
        {
            try
            {
                // Only a UserControl sender is treated as a page. Anything else leaves the current
                // page unchanged.
                if (sender is UserControl)
                {
                    // Product information shows in advanced mode or when the framework is missing,
                    // and is hidden otherwise. A non-bool advancedMode value makes the cast throw;
                    // the outer catch swallows it and the page is not switched.
                    if (Application.Current.Properties["advancedMode"] != null && (bool)Application.Current.Properties["advancedMode"] == true)
                    {
                        IsProductInformationVisible = true;
                    }
                    else if(!ishpsainstalled)
                    {
                        IsProductInformationVisible = true;
                    }
                    else
                    {
                        IsProductInformationVisible = false;
                    }
                    try
                    {
                        // The service-mode UI flag is cleared on the first navigation that sees it
                        // set, so it lasts for one page change. Its own try keeps a bad value from
                        // blocking the page switch below.
                        if (Application.Current.Properties["serviceModeUI"] != null && (bool)Application.Current.Properties["serviceModeUI"] == true)
                        {
                            Application.Current.Properties["serviceModeUI"] = false;
                        }
                    }
                    catch
                    {

                    }


                    // Assigned after the visibility flag is updated, so bindings see the new page
                    // with product visibility already decided.
                    AppContent = (UserControl)sender;
                }
            }
            catch
            {
            }
        }

        private string _mainwindowtitle;
        public string MainWindowTitle
        {
            get
            {
                // An unset or empty title falls back to a fixed default, so setting an empty
                // string still reads back as the default.
                if (string.IsNullOrEmpty(_mainwindowtitle))
                {
                    _mainwindowtitle = "HP Battery Check";
                }
                return _mainwindowtitle;
            }
            set
            {
                _mainwindowtitle = value;
                OnPropertyChanged("MainWindowTitle");
            }
        }

        private Visibility _overlayvisible;
        public Visibility IsOverlayVisible
        {
            get
            {
                return _overlayvisible;
            }
            set
            {
                _overlayvisible = value;
                OnPropertyChanged("IsOverlayVisible");
            }
        }


        private UserControl _currentusercontrol;
        public UserControl AppContent
        {
            get
            {
                // Until a navigation event sets a page, the first read creates a Testing page, so
                // the window starts there.
                if (_currentusercontrol == null)
                {
                    _currentusercontrol = new Testing();
                }
                return _currentusercontrol;
            }
            set
            {
                _currentusercontrol = value;
                OnPropertyChanged("AppContent");
            }
        }

        private UserControl _currentoverlaycontrol;
        public UserControl OverlayContent
        {
            get
            {
                return _currentoverlaycontrol;
            }
            set
            {
                _currentoverlaycontrol = value;
                OnPropertyChanged("OverlayContent");
            }
        }

        private string productname;
        public string ProductName
        {
            get
            {
                // Built once, as the translated label, a colon and the name, and only after the
                // settings object has a name. Until then the getter returns null and retries on
                // every read. SerialNumber and ProductNumber follow the same pattern.
                if (string.IsNullOrEmpty(productname) && !string.IsNullOrEmpty(HCSettings.pName))
                {
                    productname = HCSettings.getResourceTranslation("COMMON_ProdName") + ": " + HCSettings.pName;
                }
                return productname;
            }
            set
            {
                productname = value;
                OnPropertyChanged("ProductName");
            }
        }

        private string serialnumber;
        public string SerialNumber
        {
            get
            {
                if (string.IsNullOrEmpty(serialnumber) && !string.IsNullOrEmpty(HCSettings.serialNumber))
                {
                    serialnumber = HCSettings.getResourceTranslation("COMMON_SN") + ": " + HCSettings.serialNumber;
                }
                return serialnumber;
            }
            set
            {
                serialnumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        private string clickheretocopytooltip;
        public string ClickHeretoCopytooltip
        {
            get
            {
                if (string.IsNullOrEmpty(clickheretocopytooltip))
                {
                    clickheretocopytooltip = Translations.Instance.GetTranslationFromKey("GLB_ClickToCopy");
                }
                return clickheretocopytooltip;
            }
            set
            {
                clickheretocopytooltip = value;
                OnPropertyChanged("ClickHeretoCopytooltip");
            }
        }
        private string productnumber;
        public string ProductNumber
        {
            get
            {
                if (string.IsNullOrEmpty(productnumber) && !string.IsNullOrEmpty(HCSettings.pNumber))
                {
                    productnumber = HCSettings.getResourceTranslation("COMMON_ProdNum") + ": " + HCSettings.pNumber;
                }
                return productnumber;
            }
            set
            {
                productnumber = value;
                OnPropertyChanged("ProductNumber");
            }
        }
        private bool isproductinfovisible;
        public bool IsProductInformationVisible
        {
            get
            {
                return isproductinfovisible;
            }
            set
            {
                isproductinfovisible = value;
                OnPropertyChanged("IsProductInformationVisible");
            }
        }
        /// <summary>
        /// Set in the constructor. Unlike the other properties, its setter raises no change
        /// notification.
        /// </summary>
        private ICommand m_FeedbackCommand;
        public ICommand FeedbackCommand
        {
            get
            {
                return m_FeedbackCommand;
            }
            set
            {
                m_FeedbackCommand = value;
            }
        }

    }
}

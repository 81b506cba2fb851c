/*
 * Turns one battery test result into display texts, visibility flags and a button command for a
 * bound view. The constructor maps testResultCode to a style category, a translated status, a
 * description and a command. In advanced mode setadvancedModeText fills the detail strings; in
 * basic mode setLinkMessage picks the purchase or support link. setWarrantyMessage appends
 * failure-ID text to BatteryWarrantyIdDesc. Button commands lead to BuyOrSupport, the calibration
 * handlers or HPInwarrantySupport, which reads the case number or URL that CheckEAS stored in
 * _caseId and _easUrl after posting the result to a web service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using IXVEVO.SupportFramework.Localization;
using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.Common.Utilities;
using IXVEVO.SupportFramework.Common.AppProperties;
using System.IO;


namespace PRITEVEL.Model
{
    /// <summary>
    /// One instance serves one battery, so when battindex is 2 the txtSvc1 properties hold the
    /// secondary battery's details. Setters that call OnPropertyChanged update bindings at any
    /// time. Those that do not, such as BatteryStatusText, BatteryDescText, PurchaseBatteryDesc and
    /// SupportBtnEnabled, only reach a binding after a change if it is raised separately, as
    /// DisclaimerNext does.
    /// </summary>
    class Battery : ViewModelBase
    {
        #region Declarations

        /// <summary>
        /// Supplies translations, warranty checks, the Results list and page launching. This
        /// default instance is replaced by the constructor's argument unless that argument is null;
        /// in that case the constructor returns at once and this instance stays in place.
        /// </summary>
        csSettings HCSettings = new csSettings();

        /// <summary>
        /// Case number that CheckEAS stores when the service answers that no new case is to be
        /// created. A non-empty value makes setLinkMessage and DisclaimerNext disable the support
        /// button and show the case-opened text with this number. Nothing shown here clears it, so
        /// a later CheckEAS answer without a case number keeps the old one.
        /// </summary>
        private string _caseId = string.Empty;
        /// <summary>
        /// Backing field for PurchaseButtonVisibility. The constructor sets it to Hidden before the
        /// result switch, so the button stays hidden unless setLinkMessage makes it Visible or
        /// advanced mode collapses it.
        /// </summary>
        private System.Windows.Visibility purchasebuttonvisibility;
        #region overall BC result strings - image&desc, visibility

        private bool _showContactHP;
        #endregion

        private string batterydesctext;
        private string batterystatustext;
        /// <summary>
        /// Assigned in the constructor's result switch. The lnk1 handlers lead to BuyOrSupport and
        /// the lnk2 handlers to calibration content. It stays null for the unknown-result codes,
        /// for a battindex other than 1 or 2, and when the constructor returns early.
        /// </summary>
        public System.Windows.Input.ICommand BatteryButtonCommand { get; set; }
        public bool ShowContactHP { get { return _showContactHP; } }

        /// <summary>
        /// Address to open for a new support case, copied from CheckEAS's local result at its end.
        /// It is non-empty only when the service asked for a new case and returned an absolute http
        /// or https address. An early return in CheckEAS leaves the previous value. A caught
        /// exception before a URL was accepted resets it to empty.
        /// </summary>
        private string _easUrl = string.Empty;
        /// <summary>
        /// Only setWarrantyMessage writes ShowFailureID, collapsing it for OK and calibrate codes.
        /// Its setter raises no change notification.
        /// </summary>
        private System.Windows.Visibility showFailureID;

        /// <summary>
        /// Set to false whenever a case number from CheckEAS is shown. The setter raises no
        /// notification, so DisclaimerNext raises it after changing the value.
        /// </summary>
        private bool _supportBtnEnabled = true;
        public bool SupportBtnEnabled
        {
            get { return _supportBtnEnabled; }
            set { _supportBtnEnabled = value; }
        }
        #endregion

        /// <summary>
        /// 1 for the primary battery, 2 for the secondary. It is stored only when battindex is
        /// positive.
        /// </summary>
        private int batteryindex;

        private string purchasebatterydesc;

        private string batteryresultview;
        /// <summary>
        /// Stays collapsed until setWarrantyMessage appends a failure ID or status tag and makes it
        /// Visible.
        /// </summary>
        private System.Windows.Visibility batterywarrantyidvisibility = Visibility.Collapsed;
        private string batterywarrantyiddesc;
        private string batteryindexdesc;

        public System.Windows.Visibility ShowFailureID
        {
            get { return showFailureID; }
            set
            {
                showFailureID = value;
            }
        }
        private string testresulttext;
        private string failurevalue;

        /// <summary>
        /// Read from the application properties in the constructor. While it is true,
        /// setLinkMessage adds no links, CheckEAS posts nothing, the constructor skips its own
        /// setWarrantyMessage call, and the status text gets the result code in hex.
        /// </summary>
        private bool advancedMode;
        #region advanced mode textbox strings


        private string txtsvc1warrantylength;

        private System.Windows.Visibility advancemodevisibility;

        private string txtsvc1terminalvoltage;
        private string txtsvc1cyclecount;
        /// <summary>
        /// Starts collapsed. The constructor chooses between this and AdvanceModeVisibility only in
        /// advanced mode, and its catch path forces the basic view.
        /// </summary>
        private System.Windows.Visibility basicmodevisibility = Visibility.Collapsed;

        private string txtsvc1designvoltage;

        private string txtsvc1manufacturer;

        private string txtsvc1cellvoltage1;

        private string txtsvc1mfgDate;

        private string txtsvc1cellVoltage2;

        private string txtsvc1serialnumber;

        private string txtsvc1cellvoltage3;

        private string txtsvc1temperature;

        private string txtsvc1cellvoltage4;

        private string txtsvc1designcapacity;

        private string txtsvc1status;

        private string txtsvc1fullchargecapacity;

        private string txtsvc1acpower;

        private string txtsvc1remainingcapacity;

        private string txtsvc1assemblynumber;

        private string txtsvc1current;
        /// <summary>
        /// Charge indicators stay collapsed for the secondary battery. In advanced mode the primary
        /// copies GlobalDataClass.ChargeVisibility. Both assignments go to the field directly, so
        /// no change is raised.
        /// </summary>
        private System.Windows.Visibility battery1chargevisibility = Visibility.Collapsed;

        // General Settings strings
        private string txtchargecapacityvalue1;
        
        #endregion
        private string clippableitemtip;

        #region advanced mode textbox strings

        private string batterychargetext;
        #endregion
        private string _txtAdaptiveOptimizer;

        /// <summary>
        /// Returns the translated string for the ClippableItemtip label.
        /// </summary>
        public string ClippableItemtip
        {
            get
            {
                // The translation is fetched on the first read and cached. Assigning null or an
                // empty string makes the next read fetch it again.
                if (string.IsNullOrEmpty(clippableitemtip))
                {
                    clippableitemtip = Translations.Instance.GetTranslationFromKey("GLB_ClickToCopy");
                }
                return clippableitemtip;
            }
            set
            {
                clippableitemtip = value;
                OnPropertyChanged("ClippableItemtip");
            }
        }

        /// <summary>
        /// Battery Constructor - populates all of the text fields depending on the result primary and/or secondary passed in
        /// </summary>
        /// <param name="res">Primary or Secondary Battery Test Result -> Results[0] or Results[1]</param>
        /// <param name="battindex">Index 1 for Primary, 2 for Secondary</param>
        /// 
        private BCResults _res;

        /// <summary>
        /// battindex picks both the label and the lnk1 or lnk2 handler, and so which entry of
        /// HCSettings.Results the button later acts on: index 1 uses Results[0] and index 2 uses
        /// Results[1]. The button acts on that entry, not on res. Any exception below is caught and
        /// turns the view into the generic error state instead of reaching the caller.
        /// </summary>
        public Battery(BCResults res, int battindex, csSettings hcsettings)
        {
            try
            {
                // Stored before any early return, so DisclaimerNext can hand the same result to
                // CheckEAS after the disclaimer is confirmed.
                _res = res;

                // A null settings object ends construction with every text unset, because all
                // later steps translate through it.
                if (hcsettings == null)
                    return;

                HCSettings = hcsettings;

                // messages never visible for Battery overlay                  
                purchasebuttonvisibility = Visibility.Hidden;

                // A zero or negative index also ends construction, after the purchase button has
                // been hidden. Indexes above 2 continue but get no label and, in every case group,
                // no button command.
                if (battindex <= 0)
                    return;

                batteryindex = battindex;

                // The property is unboxed straight to bool. If it is missing or not a bool the
                // cast throws and the catch below shows the error state, with advancedMode still
                // false.
                advancedMode = (bool)Application.Current.Properties["advancedMode"];

                // Any other index leaves BatteryIndexDesc null.
                if (battindex == 1)
                {
                    BatteryIndexDesc = HCSettings.getResourceTranslation("strPrimary");
                }
                else if (battindex == 2)
                {
                    BatteryIndexDesc = HCSettings.getResourceTranslation("strSecondary");
                }

                // The detail strings are filled first. Then the detail panel is shown for the same
                // range of codes that setadvancedModeText accepts, so panel and data are chosen by
                // one test.
                if (advancedMode)
                {
                    setadvancedModeText(batteryindex, res);
                    if ((res.testResultCode < csSettings.NO_BATTERY) || ((res.testResultCode >= csSettings.VERY_WEAK) && (res.testResultCode < 128)))
                    {
                        AdvanceModeVisibility = Visibility.Visible;
                        BasicModeVisibility = Visibility.Collapsed;

                        // In the detail view the purchase button is collapsed. setLinkMessage adds
                        // nothing in advanced mode, so it stays collapsed. Codes outside the range
                        // get the basic view with the button left Hidden.
                        PurchaseButtonVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        AdvanceModeVisibility = Visibility.Collapsed;
                        BasicModeVisibility = Visibility.Visible;
                    }
                    // battery 2 doesn't report charging details, hide all battery 2 indicators
                    if (battindex == 2)
                    {
                        battery1chargevisibility = Visibility.Collapsed;
                    }

                    else
                    {
                        battery1chargevisibility = GlobalDataClass.ChargeVisibility;
                    }
                }

                // Each case group sets the style category, the status and description texts, the
                // link message and the button command. The weak, very weak and replace
                // descriptions depend on inWarranty. The unknown-result group assigns no command.
                switch (res.testResultCode)
                {
                    #region OK Results
                    // The five OK variants differ only in the description key. All use the lnk1
                    // handlers, which make BuyOrSupport open the accessories redirect.
                    case csSettings.OK:
                        batteryresultview = "ok";
                        BatteryStatusText = this.HCSettings.getResourceTranslation("strHealthValueOK");
                        BatteryDescText = this.HCSettings.getResourceTranslation("strMsgOK");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }

                        break;
                    case csSettings.OK_NO_AC:
                        batteryresultview = "ok";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgOKNoAC");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                    case csSettings.OK_TEMP:
                        batteryresultview = "ok";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgOKTemp");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                    case csSettings.OK_MULTI_BATTERY:
                        batteryresultview = "ok";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgOKMulti");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                    case csSettings.OK_DEEP_DISCHARGE:
                        batteryresultview = "ok";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueOK");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgOKDeep");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                    #endregion

                    #region Calibrate Results
                    // All calibrate variants share one text and use the lnk2 handlers. Those open
                    // calibration content chosen by the result's calibration value instead of
                    // calling BuyOrSupport.
                    case csSettings.CALIBRATE:
                    case csSettings.CALIBRATE_NO_AC:
                    case csSettings.CALIBRATE_MUTLI_BATTERY:
                    case csSettings.CALIBRATE_TEMP:
                    case csSettings.CALIBRATE_DEEP_DISCHARGE:
                        batteryresultview = "poor";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueCalibrate");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgCalibrate");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk2Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk2Bat2_Click);
                        }
                        break;
                    #endregion

                    #region Replacement Results
                    // Weak results use the 'poor' style but the replacement flow of the lnk1
                    // handlers.
                    case csSettings.WEAK:
                    case csSettings.WEAK_NO_AC:
                    case csSettings.WEAK_MUTLI_BATTERY:
                    case csSettings.WEAK_TEMP:
                    case csSettings.WEAK_DEEP_DISCHARGE:
                        batteryresultview = "poor";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueWeak");
                        // inWarranty is called again here, inside setLinkMessage and inside
                        // CheckEAS, each time as a separate call.
                        if (HCSettings.inWarranty(res))
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgWeakInWarranty");
                        }
                        else
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgWeakNotInWarranty");
                        }
                        // CheckEAS runs before setLinkMessage so that any case number it obtains
                        // is already in _caseId when the link text is chosen. It runs only when
                        // the opt-in value is 1. Inside, it also requires network, warranty and
                        // basic mode.
                        if (IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyOptin == 1)
                            CheckEAS(res);
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;

                    // Hardware faults use the 'fail' style and, unlike weak results, also get a
                    // failure ID in basic mode.
                    case csSettings.BAD_CELL:
                    case csSettings.TEMPERATURE_ALARM:
                    case csSettings.BLOWN_FUSE:
                    case csSettings.BAD_DESIGN_VOLTAGE:
                    case csSettings.NOT_CHARGING:
                    case csSettings.VOLTAGE_OUT_OF_SPEC:
                    case csSettings.CORRUPT_CAPACITY:
                    case csSettings.TRICKLE_OVERCHARGE:
                    case csSettings.LOW_VOLTAGE_DISABLE:
                        batteryresultview = "fail";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueReplace");
                        if (HCSettings.inWarranty(res))
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgReplaceInWarranty");
                        }
                        else
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgReplaceOutOfWarranty");
                        }
                        if (IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyOptin == 1)
                            CheckEAS(res);
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        // set the warranty message here, only in case of replace
                        if (!advancedMode)
                        {
                            // In advanced mode setadvancedModeText has already set the failure-ID
                            // label and called setWarrantyMessage. Because that method appends
                            // with +=, a second call would add the ID twice. In basic mode the
                            // text starts null, so the result begins with a space, for example '
                            // N/A'.
                            setWarrantyMessage(res);
                        }

                        break;
                    #endregion

                    #region Very Weak Results
                    // Very weak results match weak ones except for the 'fail' style and their own
                    // texts. They get no failure ID in basic mode.
                    case csSettings.VERY_WEAK:
                    case csSettings.VERY_WEAK_NO_AC:
                    case csSettings.VERY_WEAK_MUTLI_BATTERY:
                    case csSettings.VERY_WEAK_TEMP:
                    case csSettings.VERY_WEAK_DEEP_DISCHARGE:
                        batteryresultview = "fail";
                        BatteryStatusText = HCSettings.getResourceTranslation("strHealthValueVeryWeak");
                        if (HCSettings.inWarranty(res))
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgVeryWeakInWarranty");
                        }
                        else
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgVeryWeakNotInWarranty");
                        }
                        if (IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyOptin == 1)
                            CheckEAS(res);
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                    #endregion

                    #region No Battery
                    // The status text is shared, but description and command depend on which slot
                    // is empty. setLinkMessage offers a purchase link only when the result's
                    // deviceInstance is 1.
                    case csSettings.NO_BATTERY:
                        batteryresultview = "unknown";
                        BatteryStatusText = HCSettings.getResourceTranslation("strNoBattery");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgNoBatteryPrimary");
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryDescText = HCSettings.getResourceTranslation("strMsgNoBatterySecondary");
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                    #endregion

                    #region Unknown Results
                    // Results the test could not produce leave BatteryButtonCommand unassigned, so
                    // the button has no action.
                    case csSettings.INVALID_DATA:
                    case csSettings.BATTERY_NOT_COMMUNICATING:
                    case csSettings.BATTERY_BUSY:
                    case csSettings.BATTERY_TEST_FAIL:
                    case csSettings.BATTERY_UI_FAIL:
                    case csSettings.NO_CHARGE:
                        batteryresultview = "unknown";
                        BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgUnknown");
                        setLinkMessage(res);
                        break;
                    #endregion

                    #region Error Results
                    // Any other code, including codes not listed anywhere, shows the error text
                    // with the normal lnk1 command. BuyOrSupport's default branch then does
                    // nothing for it.
                    default:
                        batteryresultview = "unknown";
                        BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");
                        BatteryDescText = HCSettings.getResourceTranslation("strMsgError");
                        setLinkMessage(res);
                        if (battindex == 1)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat1_Click);
                        }
                        else if (battindex == 2)
                        {
                            BatteryButtonCommand = new RelayCommand(lnk1Bat2_Click);
                        }
                        break;
                        #endregion
                }

                // Advanced mode appends the raw code. For testResultCode 26 the hex format gives
                // '1A', so the status reads '<status> (1A)'.
                if (advancedMode)
                    BatteryStatusText = BatteryStatusText + " (" + res.testResultCode.ToString("X") + ")";
            }
            catch (Exception ex)
            {
                // Any exception above falls back to the basic view with an unknown status and the
                // error text. Values assigned before the exception, such as a link text or a
                // command, are kept.
                AdvanceModeVisibility = Visibility.Collapsed;
                BasicModeVisibility = Visibility.Visible;
                batteryresultview = "unknown";
                BatteryStatusText = HCSettings.getResourceTranslation("COMMON_Unknown");
                BatteryDescText = HCSettings.getResourceTranslation("strMsgError");
                // The caller's result object is changed to BATTERY_UI_FAIL, so later readers of
                // that same object see the UI failure instead of the measured code.
                if (res != null)
                    res.testResultCode = csSettings.BATTERY_UI_FAIL;

                // advancedMode is still false if the exception came before it was read, and then
                // no code is appended.
                if (advancedMode)
                    BatteryStatusText = BatteryStatusText + "(" + csSettings.BATTERY_UI_FAIL.ToString("X") + ")";
            }
        }

        /// <summary>
        /// Set link message based on the results
        /// </summary>
        /// <param name="res">Primary or Secondary Battery Test Result -> Results[0] or Results[1]</param>
        private void setLinkMessage(BCResults res)
        {
            // Runs only in basic mode and changes only PurchaseButtonVisibility,
            // PurchaseBatteryDesc and SupportBtnEnabled. Any exception, for example from
            // inWarranty, is swallowed and keeps whatever was set before it.
            try
            {
                #region basic/advance mode messages
                if (advancedMode == false)
                {
                    switch (res.testResultCode)
                    {
                        case csSettings.OK:
                        case csSettings.OK_NO_AC:
                        case csSettings.OK_MULTI_BATTERY:
                        case csSettings.OK_TEMP:
                        case csSettings.OK_DEEP_DISCHARGE:
                            // OK results advertise accessories only when the accessories setting
                            // is on. Otherwise the button stays Hidden.
                            if (HCSettings.ShowHPBatteriesAccessories)
                            {
                                PurchaseButtonVisibility = Visibility.Visible;
                                PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentAccessories");
                            }
                            break;
                        case csSettings.WEAK:
                        case csSettings.WEAK_NO_AC:
                        case csSettings.WEAK_MUTLI_BATTERY:
                        case csSettings.WEAK_TEMP:
                        case csSettings.WEAK_DEEP_DISCHARGE:
                            // Out of warranty, the button offers a replacement purchase when
                            // accessories are enabled. In warranty it appears only if IsHPSAValid
                            // is true, and then shows the case-opened text when CheckEAS left a
                            // case number, or the contact text otherwise. In warranty with
                            // IsHPSAValid false, or out of warranty with accessories off, no link
                            // is shown.
                            if (HCSettings.ShowHPBatteriesAccessories)
                            {
                                if (!HCSettings.inWarranty(res))
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentPurchReplacement");
                                }
                            }
                            if (HCSettings.inWarranty(res))
                            {
                                if (HCSettings.IsHPSAValid)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    if (!string.IsNullOrEmpty(_caseId))
                                    {
                                        SupportBtnEnabled = false;
                                        // With _caseId 'C1' the text is the translated case-opened
                                        // label followed by ': C1', and the support button is
                                        // disabled at the same time.
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("DeviceHealth_CASEOPENED") + ((string.IsNullOrEmpty(_caseId)) ? "" : ": ") + _caseId;
                                    }
                                    else
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("strContactHP");
                                }
                            }

                            break;
                        // Hardware faults follow the same purchase, warranty and case-number rules
                        // as weak results.
                        case csSettings.BAD_CELL:
                        case csSettings.TEMPERATURE_ALARM:
                        case csSettings.BLOWN_FUSE:
                        case csSettings.BAD_DESIGN_VOLTAGE:
                        case csSettings.NOT_CHARGING:
                        case csSettings.VOLTAGE_OUT_OF_SPEC:
                        case csSettings.CORRUPT_CAPACITY:
                        case csSettings.TRICKLE_OVERCHARGE:
                        case csSettings.LOW_VOLTAGE_DISABLE:
                            if (HCSettings.ShowHPBatteriesAccessories)
                            {
                                if (!HCSettings.inWarranty(res))
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentPurchReplacement");
                                }
                            }

                            if (HCSettings.inWarranty(res))
                            {
                                if (HCSettings.IsHPSAValid)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    if (!string.IsNullOrEmpty(_caseId))
                                    {
                                        SupportBtnEnabled = false;
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("DeviceHealth_CASEOPENED") + ((string.IsNullOrEmpty(_caseId)) ? "" : ": ") + _caseId;
                                    }
                                    else
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("strContactHP");
                                }

                            }

                            break;
                        // Very weak results follow the same rules again.
                        case csSettings.VERY_WEAK:
                        case csSettings.VERY_WEAK_NO_AC:
                        case csSettings.VERY_WEAK_MUTLI_BATTERY:
                        case csSettings.VERY_WEAK_TEMP:
                        case csSettings.VERY_WEAK_DEEP_DISCHARGE:
                            if (HCSettings.ShowHPBatteriesAccessories)
                            {
                                if (!HCSettings.inWarranty(res))
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strFulfillmentPurchReplacement");
                                }
                            }

                            if (HCSettings.inWarranty(res))
                            {
                                if (HCSettings.IsHPSAValid)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    if (!string.IsNullOrEmpty(_caseId))
                                    {
                                        SupportBtnEnabled = false;
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("DeviceHealth_CASEOPENED") + ((string.IsNullOrEmpty(_caseId)) ? "" : ": ") + _caseId;
                                    }
                                    else
                                        PurchaseBatteryDesc = HCSettings.getResourceTranslation("strContactHP");
                                }
                            }


                            break;
                        case csSettings.NO_BATTERY:
                            // A second-battery purchase is offered only when the result's
                            // deviceInstance is 1 and accessories are enabled. Otherwise an empty
                            // slot shows no link.
                            if (res.deviceInstance == 1)
                            {
                                if (HCSettings.ShowHPBatteriesAccessories)
                                {
                                    PurchaseButtonVisibility = Visibility.Visible;
                                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("strMessagePurchaseSecond");
                                }
                            }
                            break;
                        case csSettings.CALIBRATE:
                        case csSettings.CALIBRATE_NO_AC:
                        case csSettings.CALIBRATE_MUTLI_BATTERY:
                        case csSettings.CALIBRATE_TEMP:
                        case csSettings.CALIBRATE_DEEP_DISCHARGE:
                            // Calibrate results always show the link, whatever the accessories
                            // setting and warranty state.
                            PurchaseButtonVisibility = Visibility.Visible;
                            PurchaseBatteryDesc = HCSettings.getResourceTranslation("strMsgCalibrateLearn");
                            break;

                        default:
                            // no link message
                            break;
                    }
                }
                #endregion
            }
            catch
            {
                // nothing to do if we get an error, no link message will be displayed.
            }
        }

        /// <summary>
        /// Sets the warranty message if the battery was out of warranty,  Also sets the Failure ID number for support.
        /// </summary>
        /// <param name="res">Primary or Secondary Battery Test Result -> Results[0] or Results[1]</param>

        private void setWarrantyMessage(BCResults res)
        {
            // serviceMode is unboxed from the application properties. A missing value throws to
            // the caller, and both callers catch it. The method only appends to
            // BatteryWarrantyIdDesc, so any prefix must be set before the call.
            bool serviceMode = (bool)Application.Current.Properties["serviceMode"];
            switch (res.testResultCode)
            {
                // OK and calibrate codes reach this point only from setadvancedModeText, because
                // the constructor calls this method for replace codes alone. A battery that
                // canBeSpare accepts in service mode gets ' SOK'; otherwise advanced mode gets '
                // OK'.
                case csSettings.OK:
                case csSettings.OK_NO_AC:
                case csSettings.OK_MULTI_BATTERY:
                case csSettings.OK_TEMP:
                case csSettings.OK_DEEP_DISCHARGE:
                case csSettings.CALIBRATE:
                case csSettings.CALIBRATE_NO_AC:
                case csSettings.CALIBRATE_MUTLI_BATTERY:
                case csSettings.CALIBRATE_TEMP:
                case csSettings.CALIBRATE_DEEP_DISCHARGE:
                    if (serviceMode && HCSettings.canBeSpare(res))
                    {
                        BatteryWarrantyIdDesc += " SOK";
                        BatteryWarrantyIdVisibility = Visibility.Visible;
                    }
                    else
                    {
                        if (advancedMode)
                        {
                            BatteryWarrantyIdDesc += " OK";
                            BatteryWarrantyIdVisibility = Visibility.Visible;
                        }
                    }

                    ShowFailureID = Visibility.Collapsed;
                    break;
                case csSettings.WEAK:
                case csSettings.WEAK_NO_AC:
                case csSettings.WEAK_MUTLI_BATTERY:
                case csSettings.WEAK_TEMP:
                case csSettings.WEAK_DEEP_DISCHARGE:
                case csSettings.BAD_CELL:
                case csSettings.TEMPERATURE_ALARM:
                case csSettings.BLOWN_FUSE:
                case csSettings.BAD_DESIGN_VOLTAGE:
                case csSettings.NOT_CHARGING:
                case csSettings.VOLTAGE_OUT_OF_SPEC:
                case csSettings.CORRUPT_CAPACITY:
                case csSettings.TRICKLE_OVERCHARGE:
                case csSettings.LOW_VOLTAGE_DISABLE:
                case csSettings.VERY_WEAK:
                case csSettings.VERY_WEAK_NO_AC:
                case csSettings.VERY_WEAK_MUTLI_BATTERY:
                case csSettings.VERY_WEAK_TEMP:
                case csSettings.VERY_WEAK_DEEP_DISCHARGE:
                    // vpIssueType is used only on the out-of-warranty branch.
                    int vpIssueType;
                    if (HCSettings.inWarranty(res) == true)
                    {
                        // The service ID passed to getWarrantyID is 0x601 by default and 0x602
                        // when the result's deviceInstance is 1. HPInwarrantySupport and CheckEAS
                        // use the same rule, so the three IDs agree only while the rule is kept
                        // identical in all of them.
                        ushort vpServiceID = 0x601;
                        if (res.deviceInstance == 1)
                        {
                            vpServiceID = 0x602;
                        }

                        // The warranty start date's year, month and day are cast to ushort for
                        // getWarrantyID. The returned ID is appended after a space.
                        BatteryWarrantyIdDesc += " " + HCSettings.getWarrantyID(vpServiceID, (ushort)HCSettings.WarrantyStartDate.Year, (ushort)HCSettings.WarrantyStartDate.Month, (ushort)HCSettings.WarrantyStartDate.Day);
                    }
                    else
                    {
                        vpIssueType = res.warrantyType;
                        // Out of warranty, warrantyType 0, 1, 2, 3 or 8 appends the fixed tag '
                        // REOOW', and any other value appends ' N/A'.
                        switch (vpIssueType)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 8:
                                {
                                    BatteryWarrantyIdDesc += " REOOW";
                                }
                                break;
                            default:
                                {
                                    BatteryWarrantyIdDesc += " N/A";
                                }
                                break;
                        }
                    }
                    // Any failure code makes the ID line visible, even when getWarrantyID returned
                    // an empty string.
                    BatteryWarrantyIdVisibility = Visibility.Visible;

                    break;

            }
        }

        #region =========== button event handling ============

        /// <summary>
        /// Battery Checkup button event, will link to replacement page if bad battery, no battery page, or back to main screen
        /// </summary>
        /// <param name="sender">Passes button object that called this event (Primary or Secondary)</param>
        private void lnk1Bat1_Click(object sender)
        {
            // Primary battery: BuyOrSupport acts on HCSettings.Results[0].
            BuyOrSupport(0);
        }

        /// <summary>
        /// Acts on HCSettings.Results[index] according to its current code. OK opens the
        /// accessories redirect. Failures go to in-warranty support or to the replacement redirect.
        /// A missing secondary battery opens the second-battery redirect. Calibrate, unknown and
        /// unlisted codes do nothing. Any exception, including an index outside Results, is
        /// swallowed.
        /// </summary>
        private void BuyOrSupport(int index)
        {
            try
            {
                string appLanguage = HCSettings.getAslLanguage();
                appLanguage = appLanguage.ToLower();
                // The lowercased language is split at the hyphens: 'en-us' gives 'en' and 'us'. A
                // value without a hyphen makes IndexOf return -1, so Substring throws and the
                // click ends in the empty catch.
                string firstLanguage = appLanguage.Substring(0, appLanguage.IndexOf("-"));
                string secondLanguage = appLanguage.Substring(appLanguage.LastIndexOf("-") + 1);
                HCSettings.getProductInfo();



                // The entry comes from HCSettings.Results, not from the result given to the
                // constructor, so the action follows whatever that list holds at click time.
                BCResults res = HCSettings.Results[index];
                switch (res.testResultCode)
                {
                    case csSettings.OK:            // all within range
                    case csSettings.OK_NO_AC:            // all within range but on batt power
                    case csSettings.OK_MULTI_BATTERY:            // all within range but multiple batts
                    case csSettings.OK_TEMP:            // all within range and temp is okay
                    case csSettings.OK_DEEP_DISCHARGE:
                        HCSettings.LaunchPSGRedirector("PRITEVELPowerAcc");
                        break;
                    case csSettings.BAD_CELL:
                    case csSettings.TEMPERATURE_ALARM:
                    case csSettings.BLOWN_FUSE:
                    case csSettings.BAD_DESIGN_VOLTAGE:
                    case csSettings.NOT_CHARGING:
                    case csSettings.VOLTAGE_OUT_OF_SPEC:
                    case csSettings.CORRUPT_CAPACITY:
                    case csSettings.TRICKLE_OVERCHARGE:
                    case csSettings.LOW_VOLTAGE_DISABLE:
                        // In-warranty failures go through HPInwarrantySupport, which does nothing
                        // when the network is unavailable.
                        if (HCSettings.inWarranty(res))
                        {
                            HPInwarrantySupport(res);

                        }
                        else
                        {
                            HCSettings.LaunchPSGRedirector("PRITEVELReplaceBatt");
                        }
                        break;
                    case csSettings.WEAK:
                    case csSettings.WEAK_NO_AC:
                    case csSettings.WEAK_MUTLI_BATTERY:
                    case csSettings.WEAK_TEMP:
                    case csSettings.WEAK_DEEP_DISCHARGE:
                    case csSettings.VERY_WEAK:
                    case csSettings.VERY_WEAK_NO_AC:
                    case csSettings.VERY_WEAK_MUTLI_BATTERY:
                    case csSettings.VERY_WEAK_TEMP:
                    case csSettings.VERY_WEAK_DEEP_DISCHARGE:
                        if (HCSettings.inWarranty(res))
                        {
                            HPInwarrantySupport(res);
                        }
                        else
                        {
                            HCSettings.LaunchPSGRedirector("PRITEVELReplaceBatt");
                        }
                        break;
                    case csSettings.NO_BATTERY:
                        // Only the secondary slot (index 1) leads to the second-battery redirect.
                        // An empty primary slot does nothing here.
                        if (index == 1)
                        {
                            HCSettings.LaunchPSGRedirector("PRITEVELBuy2ndBatt");
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Nothing happens without network. The contact flow runs when no warranty ID can be built.
        /// Otherwise the disclaimer is shown when opt-in is not 1, then the case URL from CheckEAS
        /// is opened if one is known, and the contact flow is the last resort.
        /// </summary>
        private void HPInwarrantySupport(BCResults res)
        {
            if (IXVEVO.SupportFramework.Common.AppProperties.SharedCommon.IsNetworkAvailable == false)
                return;

            ushort vpServiceID = 0x601;
            if (res.deviceInstance == 1)
            {
                vpServiceID = 0x602;
            }

            if (!string.IsNullOrEmpty(HCSettings.getWarrantyID(vpServiceID, (ushort)HCSettings.WarrantyStartDate.Year, (ushort)HCSettings.WarrantyStartDate.Month, (ushort)HCSettings.WarrantyStartDate.Day)))
            {
                // Without opt-in the disclaimer overlay is shown and the flow continues in
                // DisclaimerNext. The click ends here.
                if (IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyOptin != 1)
                {
                    PRITEVEL.View.Overlays.Disclaimer disObj = new PRITEVEL.View.Overlays.Disclaimer();
                    // The handlers are attached only if the overlay's DataContext is a
                    // DisclaimerVM. Otherwise the overlay is shown without them.
                    var model = disObj.DataContext as PRITEVEL.ViewModel.DisclaimerVM;
                    if (model != null)
                    {
                        model.CancelEvent = DisclaimerCancel;
                        model.NextEvent = DisclaimerNext;
                    }
                    IXVEVO.SupportFramework.UI.Navigation.Navigator.SetOverlayContent(disObj);
                    IXVEVO.SupportFramework.UI.Navigation.Navigator.SetOverlayVisibility(true);
                    return;
                }

                // _easUrl comes from an earlier CheckEAS call, for example the one the constructor
                // made for this result.
                if (!string.IsNullOrEmpty(_easUrl))
                {
                    OpenEAS();
                    return;
                }

                HCSettings.LaunchHPSFToContact();
                return;
            }

            HCSettings.LaunchHPSFToContact();
            return;
        }

        /// <summary>
        /// Cancelling the disclaimer takes no action here: nothing is posted and no page is opened.
        /// </summary>
        private void DisclaimerCancel(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Continues the support flow after the disclaimer is confirmed. It calls CheckEAS again
        /// when opt-in is now 1, so _caseId and _easUrl reflect the latest answer. It then prefers
        /// an existing case, then a new-case URL, then the contact flow. Exceptions are logged only
        /// in debug mode.
        /// </summary>
        private void DisclaimerNext(object sender, EventArgs e)
        {
            try
            {
                if (IXVEVO.SupportFramework.HPSFWarranty.HPWarranty.WarrantyOptin == 1)
                    CheckEAS(_res);

                if (!string.IsNullOrEmpty(_caseId))
                {
                    // These setters raise no notification themselves, so the changes are announced
                    // here for the bound view.
                    SupportBtnEnabled = false;
                    PurchaseBatteryDesc = HCSettings.getResourceTranslation("DeviceHealth_CASEOPENED") + ": " + _caseId;
                    OnPropertyChanged("SupportBtnEnabled");
                    OnPropertyChanged("PurchaseBatteryDesc");
                }
                else if (!string.IsNullOrEmpty(_easUrl))
                {
                    OpenEAS();
                }
                else
                {
                    HCSettings.LaunchHPSFToContact();
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery::Overlay_Unloaded: Error: " + ex.Message);
            }
        }

        private void OpenEAS()
        {
            try
            {
                // Process.Start with an address passes it to the shell, which opens the default
                // handler. A failure is logged only in debug mode.
                System.Diagnostics.Process.Start(_easUrl);
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery:: OpenEAS: Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Posts the battery result and failure ID to the support service and records its answer: a
        /// case-creation URL in _easUrl or an existing case number in _caseId. It does nothing
        /// without network, out of warranty, in advanced mode, or when no warranty ID can be built.
        /// </summary>
        private void CheckEAS(BCResults res)
        {
            // Kept local and copied to _easUrl at the end, so only an address that passed IsWebUrl
            // is stored. A return inside the try skips that copy.
            string easUrl = string.Empty;
            try
            {
                // These guards return before the copy at the end, so _easUrl keeps its earlier
                // value.
                if (IXVEVO.SupportFramework.Common.AppProperties.SharedCommon.IsNetworkAvailable == false ||
                    HCSettings.inWarranty(res) == false || 
                    advancedMode == true)
                    return;

                #region INI
                ushort vpServiceID = 0x601;
                if (res.deviceInstance == 1)
                {
                    vpServiceID = 0x602;
                }

                string systemWarrantyID = HCSettings.getWarrantyID(vpServiceID, (ushort)HCSettings.WarrantyStartDate.Year, (ushort)HCSettings.WarrantyStartDate.Month, (ushort)HCSettings.WarrantyStartDate.Day);

                // Use case for HPSA8
                // Post the data to API
                if (string.IsNullOrEmpty(systemWarrantyID))
                    return;

                string baseUrl = string.Empty;

                #region ReadBaseUrl
                // In debug mode a registry value can replace the base address. An empty or missing
                // value falls back to the built-in one.
                if (DebugLog.IsDebug)
                {
                    Microsoft.Win32.RegistryKey RKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\" + HCSettings.set64BitPath() + "MellaDor\\HPSATest");
                    if (RKey != null)
                        baseUrl = RKey.GetValue("EASServer", "").ToString();
                }
                if (string.IsNullOrEmpty(baseUrl))
                    baseUrl = "https://eas-api.service.example/v1/";
                #endregion
                // The endpoint name is appended directly, so a base address has to end with a
                // slash.
                string apiEndPoint = baseUrl + "GetNextPage";

                #region ServicePointManager
                // ServicePointManager.SecurityProtocol is process-wide, so this setting also
                // applies to later requests made elsewhere in the application.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                       | System.Net.SecurityProtocolType.Tls11
                                                       | System.Net.SecurityProtocolType.Tls12;

                System.Net.HttpWebRequest httpWebRequest = System.Net.WebRequest.Create(apiEndPoint) as System.Net.HttpWebRequest;
                // Certificate checks for this request are decided by
                // ServerCertificateValidationScope.
                httpWebRequest.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => new IXVEVO.SupportFramework.ServiceManager.Utilities.ServerCertificateValidationScope().ValidateSSLCertificate(sender, certificate, chain, sslPolicyErrors);

                // With KeepAlive false the connection is closed after this single request. The
                // proxy follows the system default.
                httpWebRequest.KeepAlive = false;
                httpWebRequest.Proxy = System.Net.WebRequest.DefaultWebProxy;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add("x-api-key", "YOUR_API_KEY");
                #endregion

                // Empty when no user is signed in or the profile cannot be read. The user fields
                // are then left out of the entry group.
                string userInfo = GetUserInfo();
                string dpsProductNumber = HCSettings.pNumber;

                // The body is built by concatenation. The product number is cut at a '#' found
                // after its first character: 'AB12#XYZ' becomes 'AB12', while '#AB' and 'AB12'
                // pass unchanged. batteryStatus is sent as a bare number, and userInfo is inserted
                // with its own trailing comma only when non-empty. Each call sends a new originId
                // GUID. If the ReleaseId registry key cannot be opened, GetValue returns null and
                // ToString throws into the outer catch.
                var jsonPost =
                string.Concat("{" +
                "  \"SessionId\": 0," +
                "\"UseCase\": \"HPSA8\"," +
                "\"Context\": \"FailureId\"," +
                "\"FromPage\": \"INI\"," +
                "\"LanguageCode\": \"" + HCSettings.getAslLanguage() + "\"," +
                "\"UserState\": \"A\"," +
                "\"EntryGroup\":" +
                "{" +
                "\"failureId\":\"" + systemWarrantyID + "\"," +
                "\"productNo\":\"" + (dpsProductNumber.IndexOf('#') > 0 ? dpsProductNumber.Substring(0, dpsProductNumber.IndexOf('#')) : dpsProductNumber) + "\"," + //Added  because of DPS value causing overflow in service
                "\"userCountryCode\":\"" + HCSettings.GetOOBECountryCode() + "\"," +
                "\"origin\":\"BatteryCheck\"," +
                "\"originId\":\"" + Guid.NewGuid() + "\"," +
                "\"batteryStatus\":" + res.testResultCode + "," +
                (string.IsNullOrEmpty(userInfo) ? "" : (userInfo + ",")) +
                "\"diagVersion\":\"" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + "\"," +
                "\"OSversion\":\"" + Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "").ToString() + "\"," +
                "\"OSBuild\":\"" + System.Environment.OSVersion.Version.ToString() + "\"" +
                "}" +
                "}");

                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery:: CheckEAS: Json Post: " + jsonPost);

                // ContentLength must be the UTF-8 byte count, not the string length, because
                // non-ASCII characters such as accented names take more than one byte.
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonPost);
                httpWebRequest.ContentLength = byteArray.Length;

                try
                {
                    using (Stream dataStream = httpWebRequest.GetRequestStream())
                    {
                        dataStream.Write(byteArray, 0, byteArray.Length);
                    }

                    using (Stream dataStream = httpWebRequest.GetResponse().GetResponseStream())
                    {
                        string responseString = new StreamReader(dataStream, Encoding.UTF8).ReadToEnd();
                        if (DebugLog.IsDebug)
                            DebugLog.LogDebugMessage("Battery:: CheckEAS: Json Responsed: " + responseString);
                        // An empty response changes no case number, and _easUrl is then reset to
                        // empty at the end.
                        if (!string.IsNullOrEmpty(responseString))
                        {
                            var jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                            object tempObj = jsonSerializer.DeserializeObject(responseString);

                            // The response must be an object whose 'sections' array starts with a
                            // dictionary. Any other shape throws a cast, key or index exception.
                            // The WebException handler does not catch these, so they reach the
                            // outer catch and _easUrl is reset to empty.
                            Dictionary<string, object> dicData = ((object[])((Dictionary<string, object>)tempObj)["sections"])[0] as Dictionary<string, object>;
                            if (dicData != null)
                            {
                                if (dicData.ContainsKey("createCase") || dicData.ContainsKey("CreateCase"))
                                {
                                    // When both spellings are present the capitalised key wins.
                                    // The value must be a JSON boolean, or the cast throws.
                                    bool createNewCase = dicData.ContainsKey("CreateCase") ? (bool)dicData["CreateCase"] : (bool)dicData["createCase"];

                                    if (DebugLog.IsDebug)
                                        DebugLog.LogDebugMessage("Battery:: CheckEAS: createCase: " + createNewCase.ToString());

                                    if (createNewCase)
                                    {
                                        // The URL is read from 'Url' or 'url' and kept only if
                                        // IsWebUrl accepts it. A missing key throws into the outer
                                        // catch.
                                        string responseUrl = dicData.ContainsKey("Url") ? dicData["Url"].ToString() : dicData["url"].ToString();
                                        if (IsWebUrl(responseUrl))
                                            easUrl = responseUrl;
                                        if (DebugLog.IsDebug)
                                            DebugLog.LogDebugMessage("Battery:: CheckEAS: easUrl: " + responseUrl);
                                    }
                                    else
                                    {
                                        // The service reports an existing case. Its number is read
                                        // from 'CaseNumber' or 'caseNumber' and stays in _caseId
                                        // for later calls.
                                        _caseId = dicData.ContainsKey("CaseNumber") ? dicData["CaseNumber"].ToString() : dicData["caseNumber"].ToString();
                                        if (DebugLog.IsDebug)
                                            DebugLog.LogDebugMessage("Battery:: CheckEAS: caseid: " + _caseId);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // Closing the error response releases its connection.
                    if (ex.Response != null)
                        ex.Response.Close();
                    if (DebugLog.IsDebug)
                        DebugLog.LogDebugMessage("Battery:: CheckEAS: Error: " + ex.Message);
                }
                finally
                {
                    httpWebRequest = null;
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery:: CheckEAS: Error: " + ex.Message);
            }

            // Reached after a completed request or a caught exception, but not after the early
            // returns above.
            _easUrl = easUrl;

        }

        private static bool IsWebUrl(string value)
        {
            Uri uri;
            return Uri.TryCreate(value, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
        }

        /// <summary>
        /// Builds a JSON fragment without braces, such as
        /// "firstName":"A","lastName":"B","email":"C","customerId":..., for CheckEAS to place
        /// inside its entry group. Each value goes through JavaScriptSerializer, so it is quoted
        /// and its inner quotes are escaped.
        /// </summary>
        private string GetUserInfo()
        {
            string userInfo = string.Empty;
            try
            {
                if (IsUserSignedIn())
                {
                    // Same profile path that IsUserSignedIn checks for.
                    string profilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\MellaDor\\HP Support Framework\\Profile\\Profile.json";

                    string DLLPath = "HP.SupportFramework.ServiceManager";
                    string DLLClass = "HP.SupportFramework.ServiceManager.Interfaces.ServiceInterface";
                    // The service interface is reached by name through DynamicInvoke. Its Instance
                    // member supplies the object on which DecryptFile turns the profile file into
                    // JSON text.
                    object serviceInterface = DynamicInvoke.Invoke(DLLPath, DLLClass, "Instance", null, null, false);

                    string profileData = (string)DynamicInvoke.Invoke(DLLPath, DLLClass, "DecryptFile", new[] { profilePath }, serviceInterface, true);

                    var jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    object jsonObj = jsonSerializer.DeserializeObject(profileData);

                    // Missing keys or unexpected types throw. Because userInfo is assigned only at
                    // the end, a failure leaves it empty rather than partly filled.
                    object customerId = ((((Dictionary<string, object>)jsonObj)["Credentials"]) as Dictionary<string, object>)["CustomerId"];
                    var customerProfile = (((Dictionary<string, object>)jsonObj)["CustomerProfileObject"]) as Dictionary<string, object>;
                    string firstName = customerProfile["FirstName"].ToString();
                    string lastName = customerProfile["LastName"].ToString();
                    string emailaddress = customerProfile["EmailAddress"].ToString();

                    userInfo = "\"firstName\":" + jsonSerializer.Serialize(firstName) + ",\"lastName\":" + jsonSerializer.Serialize(lastName) + ",\"email\":" + jsonSerializer.Serialize(emailaddress) + ",\"customerId\":" + jsonSerializer.Serialize(customerId);
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery:: CheckEAS: Error: " + e.Message);
            }

            return userInfo;
        }

        /// <summary>
        /// Counts the existence of the profile file as being signed in. Any error counts as signed
        /// out.
        /// </summary>
        private bool IsUserSignedIn()
        {
            try
            {
                string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\MellaDor\\HP Support Framework\\Profile\\Profile.json";

                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery:: GetUserInfo: Profile file: " + filePath);

                if (File.Exists(filePath) == true)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                    DebugLog.LogDebugMessage("Battery:: IsUserSignedIn: Error: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Link 2 event handler for primary battery -> link directs the user to the support calibration web page/PDF
        /// </summary>
        /// <param name="sender">Passes button object that generated this event</param>
        private void lnk2Bat1_Click(object sender)
        {
            try
            {
                // The content folder is the part of the application path before the first
                // occurrence of the install folder name, with quotes turned into spaces and
                // trimmed. A leading quote becomes a space and is removed. If the name is absent,
                // IndexOf gives -1, Substring throws, and the outer catch ends the click silently.
                string Apppath = HCSettings.getAppPath();
                string SupportFolderpath = Apppath.Substring(0, Apppath.IndexOf("HPBatteryCheck"));
                SupportFolderpath = SupportFolderpath.Replace('"', ' ');
                SupportFolderpath = SupportFolderpath.Trim();


                try
                {
                    // calibration values 1 to 4 select Calibrate0 to Calibrate3, and any other
                    // value falls back to Calibrate0. If reading Results[0] or launching throws,
                    // Calibrate0 is tried once more, and a failure there ends in the outer catch.
                    switch (HCSettings.Results[0].calibration)
                    {
                        case 1:
                            HCSettings.launchSolutionViewer("Calibrate0", SupportFolderpath + "Content");
                            break;
                        case 2:
                            HCSettings.launchSolutionViewer("Calibrate1", SupportFolderpath + "Content");
                            break;
                        case 3:
                            HCSettings.launchSolutionViewer("Calibrate2", SupportFolderpath + "Content");
                            break;
                        case 4:
                            HCSettings.launchSolutionViewer("Calibrate3", SupportFolderpath + "Content");
                            break;
                        default:
                            HCSettings.launchSolutionViewer("Calibrate0", SupportFolderpath + "Content");
                            break;
                    }
                }
                catch
                {
                    HCSettings.launchSolutionViewer("Calibrate0", SupportFolderpath + "Content");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Battery Checkup button event, will link to replacement page if bad battery, no battery page, or back to main screen
        /// </summary>
        /// <param name="sender">Passes button object that called this event (Primary or Secondary)</param>
        private void lnk1Bat2_Click(object sender)
        {
            // Secondary battery: BuyOrSupport acts on HCSettings.Results[1].
            BuyOrSupport(1);
        }

        /// <summary>
        /// Link 2 event handler for secondary battery -> link directs the user to the support calibration web page/PDF
        /// </summary>
        /// <param name="sender">Passes button object that generated this event</param>
        private void lnk2Bat2_Click(object sender)
        {
            try
            {
                string Apppath = HCSettings.getAppPath();
                // Same path derivation as lnk2Bat1_Click, but the calibration value is read from
                // Results[1].
                string SupportFolderpath = Apppath.Substring(0, Apppath.IndexOf("HPBatteryCheck"));
                SupportFolderpath = SupportFolderpath.Replace('"', ' ');
                SupportFolderpath = SupportFolderpath.Trim();

                try
                {
                    switch (HCSettings.Results[1].calibration)
                    {
                        case 1:
                            HCSettings.launchSolutionViewer("Calibrate0", SupportFolderpath + "Content");
                            break;
                        case 2:
                            HCSettings.launchSolutionViewer("Calibrate1", SupportFolderpath + "Content");
                            break;
                        case 3:
                            HCSettings.launchSolutionViewer("Calibrate2", SupportFolderpath + "Content");
                            break;
                        case 4:
                            HCSettings.launchSolutionViewer("Calibrate3", SupportFolderpath + "Content");
                            break;
                        default:
                            HCSettings.launchSolutionViewer("Calibrate0", SupportFolderpath + "Content");
                            break;
                    }
                }
                catch
                {
                    HCSettings.launchSolutionViewer("Calibrate0", SupportFolderpath + "Content");
                }
            }
            catch
            {

            }
        }

        #endregion

        /// <summary>
        /// The visibility properties raise a change on every set, unlike most of the text
        /// properties below.
        /// </summary>
        public System.Windows.Visibility PurchaseButtonVisibility
        {
            get { return purchasebuttonvisibility; }
            set
            {
                purchasebuttonvisibility = value;
                OnPropertyChanged("PurchaseButtonVisibility");
            }
        }

        public System.Windows.Visibility BatteryWarrantyIdVisibility
        {
            get { return batterywarrantyidvisibility; }
            set
            {
                batterywarrantyidvisibility = value;
                OnPropertyChanged("BatteryWarrantyIdVisibility");
            }
        }
        public System.Windows.Visibility AdvanceModeVisibility
        {
            get { return advancemodevisibility; }
            set
            {
                advancemodevisibility = value;
                OnPropertyChanged("AdvanceModeVisibility");
            }
        }
        public System.Windows.Visibility BasicModeVisibility
        {
            get { return basicmodevisibility; }
            set
            {
                basicmodevisibility = value;
                OnPropertyChanged("BasicModeVisibility");
            }
        }

        public System.Windows.Visibility Battery1ChargeVisibility
        {
            get { return battery1chargevisibility; }
            set
            {
                battery1chargevisibility = value;
                OnPropertyChanged("Battery1ChargeVisibility");
            }
        }

        /// <summary>
        /// Sets the text for the advance textboxes
        /// </summary>
        /// <param name="choice">Used to determine which battery - primary (1) or secondary(2)</param>
        /// <param name="res">Primary or Secondary Battery Test Result -> Results[0] or Results[1]</param>
        /// <returns></returns>
        public void setadvancedModeText(int choice, BCResults res)
        {
            // Fills the detail strings for one battery only when its code is in the same range the
            // constructor uses for the detail panel. Both choices write the same txtSvc1
            // properties. Any exception stops the filling at that point and is swallowed, leaving
            // the later fields and the failure ID unset.
            try
            {
                if (choice == 1)
                {

                    if ((res.testResultCode < csSettings.NO_BATTERY) || ((res.testResultCode >= csSettings.VERY_WEAK) && (res.testResultCode < 128)))
                    {
                        // getBatteryAge returns -1 when the age is unknown, and that value is
                        // shown as N/A below.
                        int age = HCSettings.getBatteryAge(res);
                        // For the primary, the charge percentage is computed only for codes below
                        // INVALID_DATA. Math.Round uses banker's rounding, so 84.5 becomes '84%'
                        // and 85.5 becomes '86%'. When skipped, txtChargeCapacityValue keeps its
                        // earlier value, which is null on a new instance, so the full-charge line
                        // ends in ' ()'.
                        if ((res.testResultCode < csSettings.INVALID_DATA) && (res.testResultCode != -99999))
                        {
                            double chargeCapacity = Math.Round(res.chargeCapacity);
                            txtChargeCapacityValue = chargeCapacity.ToString() + "%";
                        }
                        // warrantyType 0 to 3 and 8 show the translated type label with a digit.
                        // Every other value, including the -99999 sentinel, shows NA.
                        if (res.warrantyType == 0)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 0";
                        }
                        else if (res.warrantyType == 1)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 1";
                        }
                        else if (res.warrantyType == 2)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 2";
                        }
                        else if (res.warrantyType == 3)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                        }
                        else if (res.warrantyType == 8)
                        {
                            txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                        }
                        else if (res.warrantyType == -99999)
                        {
                            txtSvc1WarrantyLength = "NA";
                        }
                        else
                        {
                            txtSvc1WarrantyLength = "NA";
                        }
                        // The design cycle count is added only when available: 120 cycles of a
                        // 1000 design shows '120 / 1000', and a -99999 design count shows just
                        // '120'.
                        if (setAdvancedValue(res.DesignCycleCount, false) == "NA")
                            txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " + setAdvancedValue(res.cycleCount, false);
                        else
                            txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " + setAdvancedValue(res.cycleCount, false) + " / " + setAdvancedValue(res.DesignCycleCount, false);

                        txtSvc1Manufacturer = HCSettings.getResourceTranslation("strSvcManufacturer") + " " + setAdvancedValue(res.manufacturerName);
                        if (age == -1)
                        {
                            txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " N/A";
                        }
                        else
                        {
                            txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " " + age + " " + HCSettings.getResourceTranslation("unitDays");
                        }
                        txtSvc1SerialNumber = HCSettings.getResourceTranslation("strSvcSerialNumber") + " " + setAdvancedValue(res.serialNumber);
                        // The string overloads append the unit after a space, so '35' becomes '35
                        // ' plus the translated unit. A null or empty value gives 'NA' without a
                        // unit.
                        txtSvc1Temperature = HCSettings.getResourceTranslation("strSvcTemperature") + " " + setAdvancedValue(res.temperature, HCSettings.getResourceTranslation("unitDegrees"));
                        txtSvc1DesignCapacity = HCSettings.getResourceTranslation("strSvcDesignCapacity") + " " + setAdvancedValue(res.designCapacity, HCSettings.getResourceTranslation("unitmAH"));
                        // txtChargeCapacityValue must already be set above, because this line
                        // copies its current value into the text.
                        txtSvc1FullChargeCapacity = HCSettings.getResourceTranslation("strSvcFullChargeCapacity") + " " + setAdvancedValue(res.fullChargeCapacity, HCSettings.getResourceTranslation("unitmAH")) + " (" + txtChargeCapacityValue + ")";
                        txtSvc1RemainingCapacity = HCSettings.getResourceTranslation("strSvcRemainingCapacity") + " " + setAdvancedValue(res.remainingCapacity, HCSettings.getResourceTranslation("unitmAH"));
                        // The label is reset here, and setWarrantyMessage below appends the ID to
                        // it. This assignment must stay before that call.
                        BatteryWarrantyIdDesc = HCSettings.getResourceTranslation("strFailureID");
                        // Current uses the decimal int overload with units, so -1500 is shown as
                        // '-1500' plus the unit.
                        txtSvc1Current = HCSettings.getResourceTranslation("strSvcCurrent") + " " + setAdvancedValue(res.current, false, HCSettings.getResourceTranslation("unitmA"));
                        // superceding names for primary/secondary
                        txtSvc1TerminalVoltage = HCSettings.getResourceTranslation("strSvcTerminalVoltage") + " " + setAdvancedValue(res.voltage, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1DesignVoltage = HCSettings.getResourceTranslation("strSvcDesignVoltage") + " " + setAdvancedValue(res.designVoltage, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage1 = HCSettings.getResourceTranslation("strSvcCellVoltage1") + " " + setAdvancedValue(res.cellVoltage1, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage2 = HCSettings.getResourceTranslation("strSvcCellVoltage2") + " " + setAdvancedValue(res.cellVoltage2, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage3 = HCSettings.getResourceTranslation("strSvcCellVoltage3") + " " + setAdvancedValue(res.cellVoltage3, HCSettings.getResourceTranslation("unitmV"));
                        txtSvc1CellVoltage4 = HCSettings.getResourceTranslation("strSvcCellVoltage4") + " " + setAdvancedValue(res.cellVoltage4, HCSettings.getResourceTranslation("unitmV"));
                        // new Battery Status
                        txtSvc1Status = HCSettings.getResourceTranslation("strSvcStatus") + " " + setAdvancedValue(res.batteryStatus, true);

                        // The status line above is shown in hex, so 192 gives 'C0'. For the
                        // primary, acPowerOn is lowercased and compared with 'true' to show a
                        // translated yes or no. A null value throws here, and the catch then skips
                        // the rest, including the failure ID.
                        if (res.acPowerOn.ToLower() == "true")
                        {
                            txtSvc1ACPower = HCSettings.getResourceTranslation("strSvcACPower") + " " + HCSettings.getResourceTranslation("COMMON_Yes");
                        }
                        else
                        {
                            txtSvc1ACPower = HCSettings.getResourceTranslation("strSvcACPower") + " " + HCSettings.getResourceTranslation("COMMON_No");
                        }

                        // CT Number
                        txtSvc1AssemblyNumber = HCSettings.getResourceTranslation("strCTNumber") + " " + setCTValue(res.batteryCTNumber);

                        // In advanced mode this is the only call to setWarrantyMessage, because
                        // the constructor skips its own call then.
                        setWarrantyMessage(res);
                        
                        // get Adaptive Optimizer
                        if (!string.IsNullOrEmpty(res.AdaptiveOptimizer))
                        {
                            // 'Not supported', in any letter case, maps to a shared translation.
                            // Other values become resource keys by dropping spaces and replacing
                            // '/' with '_', so 'Auto/On' looks up 'Auto_On' and 'Not Active' looks
                            // up 'NotActive'.
                            string DesiredValue = string.Empty;
                            //Added to resolve the translation issue for AdaptiveOptimizer in HPSA GUI
                            if (res.AdaptiveOptimizer.ToLowerInvariant() == "Not supported".ToLowerInvariant()) //For Any English Vesion Machine  //// handling Not supported translation
                            {
                                DesiredValue = Translations.Instance.GetTranslationFromKey("GLB_Not_supported");
                            }
                            else
                            {
                                DesiredValue = HCSettings.getResourceTranslation(res.AdaptiveOptimizer.Replace(" ", string.Empty).Replace('/', '_'));
                            }
                            TxtAdaptiveOptimizer = HCSettings.getResourceTranslation("STR_BATTERY_ADAPTIVE_OPTIMIZER") + ": " + DesiredValue;
                        }
                    }
                }
                if (choice == 2)
                {
                    if ((res.testResultCode < csSettings.NO_BATTERY) || ((res.testResultCode >= csSettings.VERY_WEAK) && (res.testResultCode < 128)))
                    {

                        // For the secondary, the whole block needs a code other than -99999. The
                        // charge percentage is then computed for every such code, without the
                        // INVALID_DATA check used for the primary.
                        if (res.testResultCode != -99999)
                        {
                            int age = HCSettings.getBatteryAge(res);
                            double chargeCapacity = Math.Round(res.chargeCapacity);
                            txtChargeCapacityValue = chargeCapacity.ToString() + "%";

                            if (res.warrantyType == 0)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 0";
                            }
                            else if (res.warrantyType == 1)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 1";
                            }
                            else if (res.warrantyType == 2)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 2";
                            }
                            else if (res.warrantyType == 3)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                            }
                            else if (res.warrantyType == 8)
                            {
                                txtSvc1WarrantyLength = HCSettings.getResourceTranslation("strWarrantyType") + " 3";
                            }
                            else if (res.warrantyType == -99999)
                            {
                                txtSvc1WarrantyLength = "NA";
                            }
                            else
                            {
                                txtSvc1WarrantyLength = "NA";
                            }

                            if (setAdvancedValue(res.DesignCycleCount, false) == "NA")
                                txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " + setAdvancedValue(res.cycleCount, false);
                            else
                                txtSvc1CycleCount = HCSettings.getResourceTranslation("strSvcCycleCount") + " " + setAdvancedValue(res.cycleCount, false) + " / " + setAdvancedValue(res.DesignCycleCount, false);

                            txtSvc1Manufacturer = HCSettings.getResourceTranslation("strSvcManufacturer") + " " + setAdvancedValue(res.manufacturerName);
                            if (age == -1)
                            {
                                txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " N/A";
                            }
                            else
                            {
                                txtSvc1MfgDate = HCSettings.getResourceTranslation("strBatteryAge") + " " + age + " " + HCSettings.getResourceTranslation("unitDays");
                            }
                            txtSvc1SerialNumber = HCSettings.getResourceTranslation("strSvcSerialNumber") + " " + setAdvancedValue(res.serialNumber);
                            txtSvc1Temperature = HCSettings.getResourceTranslation("strSvcTemperature") + " " + setAdvancedValue(res.temperature, HCSettings.getResourceTranslation("unitDegrees"));
                            txtSvc1DesignCapacity = HCSettings.getResourceTranslation("strSvcDesignCapacity") + " " + setAdvancedValue(res.designCapacity, HCSettings.getResourceTranslation("unitmAH"));
                            txtSvc1FullChargeCapacity = HCSettings.getResourceTranslation("strSvcFullChargeCapacity") + " " + setAdvancedValue(res.fullChargeCapacity, HCSettings.getResourceTranslation("unitmAH")) + " (" + txtChargeCapacityValue + ")";
                            txtSvc1RemainingCapacity = HCSettings.getResourceTranslation("strSvcRemainingCapacity") + " " + setAdvancedValue(res.remainingCapacity, HCSettings.getResourceTranslation("unitmAH"));
                            BatteryWarrantyIdDesc = HCSettings.getResourceTranslation("strFailureID");
                            txtSvc1Current = HCSettings.getResourceTranslation("strSvcCurrent") + " " + setAdvancedValue(res.current, false, HCSettings.getResourceTranslation("unitmA"));
                            // superceding names for primary/secondary
                            txtSvc1TerminalVoltage = HCSettings.getResourceTranslation("strSvcTerminalVoltage") + " " + setAdvancedValue(res.voltage, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1DesignVoltage = HCSettings.getResourceTranslation("strSvcDesignVoltage") + " " + setAdvancedValue(res.designVoltage, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage1 = HCSettings.getResourceTranslation("strSvcCellVoltage1") + " " + setAdvancedValue(res.cellVoltage1, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage2 = HCSettings.getResourceTranslation("strSvcCellVoltage2") + " " + setAdvancedValue(res.cellVoltage2, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage3 = HCSettings.getResourceTranslation("strSvcCellVoltage3") + " " + setAdvancedValue(res.cellVoltage3, HCSettings.getResourceTranslation("unitmV"));
                            txtSvc1CellVoltage4 = HCSettings.getResourceTranslation("strSvcCellVoltage4") + " " + setAdvancedValue(res.cellVoltage4, HCSettings.getResourceTranslation("unitmV"));
                            // new Battery Status
                            txtSvc1Status = HCSettings.getResourceTranslation("strSvcStatus") + " " + setAdvancedValue(res.batteryStatus, true);
                            // The secondary shows acPowerOn as its raw string, or NA when empty,
                            // instead of a translated yes or no.
                            txtSvc1ACPower = HCSettings.getResourceTranslation("strSvcACPower") + " " + setAdvancedValue(res.acPowerOn);
                            // CT Number
                            txtSvc1AssemblyNumber = HCSettings.getResourceTranslation("strCTNumber") + " " + setCTValue(res.batteryCTNumber);
                            
                            setWarrantyMessage(res);
                            // The secondary shows the AdaptiveOptimizer value untranslated.
                            if (!string.IsNullOrEmpty(res.AdaptiveOptimizer))
                                TxtAdaptiveOptimizer = HCSettings.getResourceTranslation("STR_BATTERY_ADAPTIVE_OPTIMIZER") + ": " + res.AdaptiveOptimizer;
                        }
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }

        // one version for string
        private string setAdvancedValue(string value, string units)
        {
            // Null and empty strings are treated alike and give 'NA'.
            if ((value == null) || (value == ""))
            {
                return "NA";
            }
            else
            {
                return value + " " + units;
            }
        }

        private string setAdvancedValue(string value)
        {
            if ((value == null) || (value == ""))
            {
                return "NA";
            }
            else
            {
                return value;
            }
        }

        private string setCTValue(string value)
        {
            // Only assembly numbers starting with '6' are shown. Null, empty or other values give
            // 'N/A', spelled differently from the 'NA' of setAdvancedValue.
            if (value == null || (!value.StartsWith("6")))
            {
                return "N/A";
            }
            else
                return value;
        }

        // one version for int
        private string setAdvancedValue(int value, bool isHex)
        {
            // -99999 marks a value the test did not provide. Hex formatting uses uppercase digits
            // without a prefix, so 255 gives 'FF'.
            if (value == -99999)
            {
                return "NA";
            }
            else
            {
                if (isHex == true)
                    return value.ToString("X");
                else
                    return value.ToString();
            }
        }

        // overload for int with units
        private string setAdvancedValue(int value, bool isHex, string units)
        {
            // Same sentinel rule as above. The unit follows after a space, and 'NA' gets no unit.
            if (value == -99999)
            {
                return "NA";
            }
            else
            {
                if (isHex == true)
                    return value.ToString("X") + " " + units;
                else
                    return value.ToString() + " " + units;
            }
        }

        #region bindings


        /// <summary>
        /// Used for one of two alt result lines - when testResult Code doesn't map to one of the states we know how to handle, the product returned a "different" verbose description
        /// </summary>
        public string TestResultText
        {
            get { return testresulttext; }
            set
            {
                testresulttext = value;
            }
        }

        /// <summary>
        /// Battery description based on the result of the battery test.  Because we are constructing full sentences, we do not want to have multiple strings with line breaks between the strings.   
        /// In an effort to reduce the number of translations, we also don't want to have an extra parameter for the first part of the sentence and just have "BatteryDesc Header", etc.  So we will have 
        /// one "BatteryDescText" that has the entire message, that way it's fairly easy to swap the parts around if the language requires a different sentence structure.
        /// </summary>
        public string BatteryDescText
        {
            get { return batterydesctext; }
            set
            {
                batterydesctext = value;
            }
        }

        /// <summary>
        /// Battery Status description based on the result of the test.  Example "Battery Healthy", "Battery Not Present"
        /// </summary>
        public string BatteryStatusText
        {
            get { return batterystatustext; }
            set
            {
                batterystatustext = value;
            }
        }

        // internal property to store the failure id value
        public string FailureValue
        {
            get { return failurevalue; }
            set
            {
                failurevalue = value;
            }
        }

        // used for formatting the batteries based on what the result is, ok/poor/unknown - used as styles in the XAML
        public string BatteryResultView
        {
            get { return batteryresultview; }
            set
            {
                batteryresultview = value;
            }
        }

        // internal property to store primary vs secondary battery (1==primary)
        public int BatteryIndex
        {
            get { return batteryindex; }
            set
            {
                batteryindex = value;
            }
        }

        //clickable text string when there is a buy link
        // Business:  In certain cases, informs user to buy a replacement battery plus gives a web link
        public string PurchaseBatteryDesc
        {
            // Set by setLinkMessage during construction and by DisclaimerNext afterwards. The
            // setter does not notify, so any later change has to be announced the way
            // DisclaimerNext does it.
            get { return purchasebatterydesc; }
            set
            {
                purchasebatterydesc = value;
            }
        }

        //clickable text string with failure id number 
        public string BatteryWarrantyIdDesc
        {
            // Built from appends by setadvancedModeText and setWarrantyMessage. The setter does
            // not notify.
            get { return batterywarrantyiddesc; }
            set
            {
                batterywarrantyiddesc = value;
            }
        }

        // text passed in as either "Primary" or "Secondary" to display the correct battery
        public string BatteryIndexDesc
        {
            // Stays null when battindex is neither 1 nor 2.
            get { return batteryindexdesc; }
            set
            {
                batteryindexdesc = value;
            }
        }

        // ADVANCED MODE STRINGS

        public string txtSvc1WarrantyLength
        {
            get { return txtsvc1warrantylength; }
            set
            {
                txtsvc1warrantylength = value;
                OnPropertyChanged("txtSvc1WarrantyLength");
            }
        }
        public string txtSvc1TerminalVoltage
        {
            get { return txtsvc1terminalvoltage; }
            set
            {
                txtsvc1terminalvoltage = value;

                OnPropertyChanged("txtSvc1TerminalVoltage");

            }
        }

        public string txtSvc1CycleCount
        {
            get { return txtsvc1cyclecount; }
            set
            {
                txtsvc1cyclecount = value;
                OnPropertyChanged("txtSvc1CycleCount");
            }
        }

        public string txtSvc1DesignVoltage
        {
            get { return txtsvc1designvoltage; }
            set
            {
                txtsvc1designvoltage = value;
                OnPropertyChanged("txtSvc1DesignVoltage");
            }
        }

        public string txtSvc1Manufacturer
        {
            get { return txtsvc1manufacturer; }
            set
            {
                txtsvc1manufacturer = value;
                OnPropertyChanged("txtSvc1Manufacturer");
            }
        }
        public string txtSvc1CellVoltage1
        {
            get { return txtsvc1cellvoltage1; }
            set
            {
                txtsvc1cellvoltage1 = value;
                OnPropertyChanged("txtSvc1CellVoltage1");
            }
        }
        public string txtSvc1MfgDate
        {
            get { return txtsvc1mfgDate; }
            set
            {
                txtsvc1mfgDate = value;
                OnPropertyChanged("txtSvc1MfgDate");
            }
        }
        public string txtSvc1CellVoltage2
        {
            get { return txtsvc1cellVoltage2; }
            set
            {
                txtsvc1cellVoltage2 = value;
                OnPropertyChanged("txtSvc1CellVoltage2");
            }
        }
        public string txtSvc1SerialNumber
        {
            get { return txtsvc1serialnumber; }
            set
            {
                txtsvc1serialnumber = value;
                OnPropertyChanged("txtSvc1SerialNumber");
            }
        }
        public string txtSvc1CellVoltage3
        {
            get { return txtsvc1cellvoltage3; }
            set
            {
                txtsvc1cellvoltage3 = value;
                OnPropertyChanged("txtSvc1CellVoltage3");
            }
        }
        public string txtSvc1Temperature
        {
            get { return txtsvc1temperature; }
            set
            {
                txtsvc1temperature = value;
                OnPropertyChanged("txtSvc1Temperature");
            }
        }
        public string txtSvc1CellVoltage4
        {
            get { return txtsvc1cellvoltage4; }
            set
            {
                txtsvc1cellvoltage4 = value;
                OnPropertyChanged("txtSvc1CellVoltage4");
            }
        }
        public string txtSvc1DesignCapacity
        {
            get { return txtsvc1designcapacity; }
            set
            {
                txtsvc1designcapacity = value;
                OnPropertyChanged("txtSvc1DesignCapacity");
            }
        }
        public string txtSvc1Status
        {
            get { return txtsvc1status; }
            set
            {
                txtsvc1status = value;
                OnPropertyChanged("txtSvc1Status");
            }
        }
        public string txtSvc1FullChargeCapacity
        {
            get { return txtsvc1fullchargecapacity; }
            set
            {
                txtsvc1fullchargecapacity = value;
                OnPropertyChanged("txtSvc1FullChargeCapacity");
            }
        }
        public string txtSvc1ACPower
        {
            get { return txtsvc1acpower; }
            set
            {
                txtsvc1acpower = value;
                OnPropertyChanged("txtSvc1ACPower");
            }
        }
        public string txtSvc1RemainingCapacity
        {
            get { return txtsvc1remainingcapacity; }
            set
            {
                txtsvc1remainingcapacity = value;
                OnPropertyChanged("txtSvc1RemainingCapacity");
            }
        }
        public string txtSvc1AssemblyNumber
        {
            get { return txtsvc1assemblynumber; }
            set
            {
                txtsvc1assemblynumber = value;
                OnPropertyChanged("txtSvc1AssemblyNumber");
            }
        }
        public string txtSvc1Current
        {
            get { return txtsvc1current; }
            set
            {
                txtsvc1current = value;
                OnPropertyChanged("txtSvc1Current");
            }
        }

        public string TxtAdaptiveOptimizer
        {
            get { return _txtAdaptiveOptimizer; }
            set
            {
                _txtAdaptiveOptimizer = value;

                OnPropertyChanged("TxtAdaptiveOptimizer");
            }
        }

        // General Settings txtboxes - places data into layout only when readgssettings is called

        public string txtChargeCapacityValue
        {
            // Shown on its own and also copied into the full-charge line when that line is built.
            // A later change does not update that line.
            get { return txtchargecapacityvalue1; }
            set
            {
                txtchargecapacityvalue1 = value;
                OnPropertyChanged("txtChargeCapacityValue");
            }
        }

        public string BatteryChargeText
        {
            // Each read fetches the charge status again from BatteryHandlers and overwrites the
            // backing field, so a value set through the setter is replaced on the next read.
            // Raising the change from the setter makes bindings read again and so pick up the
            // current status.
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

        #endregion
    }
}

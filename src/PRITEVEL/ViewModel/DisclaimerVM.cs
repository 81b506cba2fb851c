/*
 * Backs a warranty-preferences disclaimer overlay. The constructor loads five localized strings,
 * wires four commands and records the current warranty opt-in value. The set-option command only
 * records the user's choice in a field. Nothing is written to the warranty setting until Next
 * stores that choice or Cancel writes back the recorded value. Both then hide the overlay and
 * raise their event so the owner can continue. The view-data command opens the collected-data
 * content in the solution viewer.
 */
using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.Localization;
using IXVEVO.SupportFramework.ServiceManager;
using IXVEVO.SupportFramework.UI.Navigation;

using System;
using System.Windows.Input;

using IXVEVO.SupportFramework.Common.Utilities;
using IXVEVO.SupportFramework.Common.AppProperties;
using IXVEVO.SupportFramework.HPSFWarranty;

namespace PRITEVEL.ViewModel
{
    public class DisclaimerVM : ViewModelBase
    {
        /// <summary>
        /// Opt-in value read once at construction. Cancel writes it back, so the setting ends as it
        /// was when the dialog opened.
        /// </summary>
        private int _currentWarrantyOptin;

        /// <summary>
        /// Raised by Next after the choice is stored and the overlay is hidden. The event args are
        /// null, so handlers must not read them.
        /// </summary>
        public EventHandler NextEvent;

        /// <summary>
        /// Raised by Cancel after the original value is restored and the overlay is hidden, also
        /// with null args.
        /// </summary>
        public EventHandler CancelEvent;

        public string Title
        {
            get { return _title; }
        }
        private string _title = string.Empty;

        public string Description
        {
            get { return _description; }
        }
        private string _description = string.Empty;

        public string Next
        {
            get { return _next; }
        }
        private string _next = string.Empty;

        public string YesRecommended
        {
            get { return _yesRecommended; }
        }
        private string _yesRecommended = string.Empty;

        public string ViewDataCollected
        {
            get { return _viewDataCollected; }
        }
        private string _viewDataCollected = string.Empty;

        public DisclaimerVM()
        {
            _title = Translations.Instance.GetTranslationFromKey("GLB_Update_Warranty_Preferences");
            _description = Translations.Instance.GetTranslationFromKey("Set_Display_Contact_Option");
            _next = Translations.Instance.GetTranslationFromKey("GLB_Next");
            _yesRecommended = Translations.Instance.GetTranslationFromKey("GLB_Yes_Recommended");
            _viewDataCollected = Translations.Instance.GetTranslationFromKey("SET_Welcome_ViewData");

            CancelCommand = new RelayCommand(HandleExitCommand);
            NextCommand = new RelayCommand(HandleNextCommand);
            SetWarrantyOptionCommand = new RelayCommand(SetWarrantyOptin);
            ViewDataCollectedCommand = new RelayCommand(HandleViewDataCollected);

            // Read only here. A change made elsewhere while the dialog is open is overwritten if
            // the user cancels.
            _currentWarrantyOptin = HPWarranty.WarrantyOptin;
        }

        public ICommand CancelCommand { get; set; }

        public ICommand NextCommand { get; set; }

        public ICommand SetWarrantyOptionCommand { get; set; }

        public ICommand ViewDataCollectedCommand { get; set; }

        /// <summary>
        /// Pending choice. It defaults to 1, so pressing Next without using the option command
        /// stores 1.
        /// </summary>
        private int _userSetWarrantyOptin = 1;

        /// <summary>
        /// The handler for the ViewData button
        /// </summary>
        private void HandleViewDataCollected(object obj)
        {
            SharedCommon.LaunchSolutionViewer("HPSFCollectedData", false);
        }

        /// <summary>
        /// The handler for the SetWarrantyOption button
        /// </summary>
        private void SetWarrantyOptin(object obj)
        {
            try
            {
                // Only the exact string "1" yields 1. Any other parameter, such as "0", "yes" or
                // "true", yields 0. A null parameter throws on ToString and is only logged, so the
                // previous choice stays in place.
                _userSetWarrantyOptin = obj.ToString() == "1" ? 1 : 0;
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("DisclaimerVM: SetWarrantyOptin: Error " + ex.Message, DebugLog.IndentType.decrement);
                }
            }
        }

        /// <summary>
        /// The handler for the disclaimer Cancel button
        /// </summary>
        private void HandleExitCommand(object sender)
        {
            try
            {
                // Writes the recorded value back rather than leaving the setting alone, so
                // whatever it held on entry is what remains.
                HPWarranty.WarrantyOptin = _currentWarrantyOptin;
                Navigator.SetOverlayVisibility(false);
                CancelEvent?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("DisclaimerVM: HandleExitCommand: Error " + ex.Message, DebugLog.IndentType.decrement);
                }
            }
        }

        /// <summary>
        /// Handler for the disclaimer Next button
        /// </summary>
        private void HandleNextCommand(object sender)
        {
            try
            {
                // The pending choice is written first. If this write throws, the overlay stays
                // visible and NextEvent is not raised, because the catch only logs.
                HPWarranty.WarrantyOptin = _userSetWarrantyOptin;
                Navigator.SetOverlayVisibility(false);
                NextEvent?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("DisclaimerVM: HandleNextCommand: Error " + ex.Message, DebugLog.IndentType.decrement);
                }
            }
        }
    }
}

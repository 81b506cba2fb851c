/*
 * Code-behind for a results control that binds to a new AdvanceResultsVM. Once loaded, it mirrors
 * its layout for right-to-left languages, and it opens the service-mode overlay on request.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PRITEVEL.Controls;
using PRITEVEL.Model;

using System.Timers;
using System.Security.Policy;
using IXVEVO.SupportFramework.UI.Navigation;
using IXVEVO.SupportFramework.UI.ViewModel;
using IXVEVO.SupportFramework.UI.Controls;
using IXVEVO.SupportFramework.Common.AppProperties;

namespace PRITEVEL.View.Controls
{
    public partial class AdvanceResults : UserControl
    {
        #region Constructor
        public AdvanceResults()
        {
            InitializeComponent();
            DataContext = new ViewModel.AdvanceResultsVM();
            this.Loaded += new RoutedEventHandler(AdvanceResults_Loaded);
        }

        void AdvanceResults_Loaded(object sender, RoutedEventArgs e)
        {
            if (SupportAssistantCommon.IsBidirectionalLanguage == true)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        /// <summary>
        /// Sets serviceModeUI in the application properties before swapping in and showing a new
        /// ServiceModeOverlay, whose view model is created in its constructor.
        /// </summary>
        void ServiceMode_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["serviceModeUI"] = true;
            Navigator.SetOverlayContent(new Overlays.ServiceModeOverlay());
            Navigator.SetOverlayVisibility(true);
        }

        #endregion
    }
}

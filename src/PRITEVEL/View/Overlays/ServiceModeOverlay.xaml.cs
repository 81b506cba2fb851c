/*
 * Overlay control that gets a fresh ServiceModeVM on construction. Once loaded, it switches to
 * right-to-left flow when the shared language setting is bidirectional; the results screens'
 * service-mode handlers show it.
 */
using System.Windows;
using System.Windows.Controls;

using IXVEVO.SupportFramework.Common.AppProperties;

namespace PRITEVEL.View.Overlays
{
    public partial class ServiceModeOverlay : UserControl
    {
        #region Constructor
        public ServiceModeOverlay() {
            InitializeComponent();
            DataContext = new ViewModel.ServiceModeVM();
            this.Loaded += new RoutedEventHandler(ServiceModeOverlay_Loaded);
        }

        void ServiceModeOverlay_Loaded(object sender, RoutedEventArgs e)
        {
            if (SupportAssistantCommon.IsBidirectionalLanguage == true)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }
        #endregion
    }
}

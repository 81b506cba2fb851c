/*
 * Screen that each construction pairs with a new TestingViewModel, so navigating here, as
 * AdvanceResultsVM's refresh does, starts from fresh view-model state. On load it mirrors its
 * layout for bidirectional languages.
 */
using System.Windows;
using System.Windows.Controls;
using PRITEVEL.Controls;
using IXVEVO.SupportFramework.UI.Navigation;
using IXVEVO.SupportFramework.Common.AppProperties;

namespace PRITEVEL.View
{
    public partial class Testing : UserControl
    {
        public Testing()
        {
            InitializeComponent();
            DataContext = new ViewModel.TestingViewModel();
            this.Loaded += new RoutedEventHandler(Testing_Loaded);
        }
        void Testing_Loaded(object sender, RoutedEventArgs e)
        {
            if (SupportAssistantCommon.IsBidirectionalLanguage == true)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }
    }
}
